// Stand-in for DOTween (DG.Tweening): tweens really run, advanced every frame from one hidden
// object kept across scenes, on scaled time or, after SetUpdate(true), unscaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// Holds only a handful of DOTween's eases, and LoopType below lacks DOTween's Incremental
    /// mode; Eased gives each ease here its own formula, with Linear falling through to the
    /// default.
    /// </summary>
    public enum Ease
    {
        Linear,
        InSine,
        InOutSine,
        OutQuad,
        InOutCubic,
        OutQuart,
        InExpo,
        InBack,
        OutBack,
        OutElastic
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum PathType
    {
        CatmullRom
    }

    public enum PathMode
    {
        Full3D,
        Sidescroller2D
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360,
        LocalAxisAdd
    }

    public class Tween
    {
        static readonly List<Tween> running = new List<Tween>();
        static GameObject driver;

        internal float duration, delay, waited, position;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool independent, autoKill = true, captured, started, paused, killed, complete;
        internal TweenCallback onPlay, onComplete;
        internal UnityEngine.Object target;
        internal Action<bool> capture;
        internal Action<float> apply;

        internal Tween(float duration, UnityEngine.Object target, Action<bool> capture, Action<float> apply)
        {
            this.duration = duration;
            this.target = target;
            this.capture = capture;
            this.apply = apply;
            if (driver == null)
            {
                driver = new GameObject("[DOTween]");
                driver.AddComponent<Driver>();
                UnityEngine.Object.DontDestroyOnLoad(driver);
            }
            running.Add(this);
        }

        public void Pause() { paused = true; }

        public void PlayForward() { paused = false; }

        /// <summary>
        /// Takes no complete flag, unlike DOTween's Kill(bool complete = false); the tween stays at
        /// its current value and leaves the running list on the driver's next frame.
        /// </summary>
        public void Kill() { killed = true; }

        public bool IsPlaying() { return !killed && !complete && !paused; }

        /// <summary>
        /// Unlike DOTween, where Complete has no effect on a tween with infinite loops, this stub
        /// also finishes a tween set to loop for ever (loops -1). Finish then applies the end value
        /// 1 and runs onComplete.
        /// </summary>
        public void Complete()
        {
            if (killed || complete) return;
            if (!captured) { capture(false); captured = true; }
            Finish();
        }

        void Finish()
        {
            apply(loopType == LoopType.Yoyo && loops > 0 && loops % 2 == 0 ? 0 : 1);
            complete = true;
            if (autoKill) killed = true;
            onComplete?.Invoke();
        }

        void Update()
        {
            if (target is object && target == null) killed = true;
            if (killed || complete || paused) return;
            float dt = independent ? Time.unscaledDeltaTime : Time.deltaTime;
            if (!started)
            {
                waited += dt;
                if (waited < delay) return;
                dt = waited - delay;
                started = true;
                if (!captured) { capture(false); captured = true; }
                onPlay?.Invoke();
                if (killed) return;
            }
            position += dt;
            if (duration <= 0 || loops >= 0 && position >= duration * loops)
            {
                Finish();
                return;
            }
            int loop = (int)(position / duration);
            float t = (position - loop * duration) / duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1 - t;
            apply(Eased(t));
        }

        float Eased(float t)
        {
            const double c1 = 1.70158, c3 = c1 + 1;
            double d = t;
            switch (ease)
            {
                case Ease.InSine: return (float)(1 - Math.Cos(d * Math.PI / 2));
                case Ease.InOutSine: return (float)(-(Math.Cos(Math.PI * d) - 1) / 2);
                case Ease.OutQuad: return (float)(1 - (1 - d) * (1 - d));
                case Ease.InOutCubic: return (float)(d < 0.5 ? 4 * d * d * d : 1 - Math.Pow(-2 * d + 2, 3) / 2);
                case Ease.OutQuart: return (float)(1 - Math.Pow(1 - d, 4));
                case Ease.InExpo: return d == 0 ? 0 : (float)Math.Pow(2, 10 * d - 10);
                case Ease.InBack: return (float)(c3 * d * d * d - c1 * d * d);
                case Ease.OutBack: return (float)(1 + c3 * Math.Pow(d - 1, 3) + c1 * Math.Pow(d - 1, 2));
                case Ease.OutElastic: return d == 0 ? 0 : (float)(Math.Pow(2, -10 * d) * Math.Sin((d * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
                default: return t;
            }
        }

        class Driver : MonoBehaviour
        {
            void Update()
            {
                foreach (var tween in running.ToArray()) tween.Update();
                running.RemoveAll(tween => tween.killed || tween.complete);
            }
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(float duration, UnityEngine.Object target, Action<bool> capture, Action<float> apply) : base(duration, target, capture, apply) { }

        /// <summary>A tween from a start value got now to an end value, or back with From.</summary>
        internal static Tweener Make<T>(Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, UnityEngine.Object target)
        {
            T from = default(T), to = endValue;
            return new Tweener(duration, target, isFrom =>
            {
                var current = getter();
                from = isFrom ? endValue : current;
                to = isFrom ? current : endValue;
            }, f => setter(lerp(from, to, f)));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.independent = isIndependentUpdate; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetAutoKill<T>(this T t) where T : Tween { t.autoKill = true; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { t.onPlay = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        /// <summary>Swaps start and end: the target jumps to the given value and tweens back.</summary>
        public static T From<T>(this T t) where T : Tweener
        {
            t.capture(true);
            t.captured = true;
            t.apply(0);
            return t;
        }
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Tweener.Make(() => getter(), v => setter(v), endValue, duration, (a, b, f) => f == 1 ? b : a + (b - a) * f, null);
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Tweener.Make(() => getter(), v => setter(v), endValue, duration, (a, b, f) => (int)Math.Round(a + (b - a) * f), null);
        }

        public static Tweener To(DOGetter<string> getter, DOSetter<string> setter, string endValue, float duration)
        {
            return Tweener.Make(() => getter(), v => setter(v), endValue, duration,
                (a, b, f) =>
                {
                    // The new text's head grows while the old text's rest gives way, down to the end value.
                    f = Math.Clamp(f, 0, 1);
                    int n = (int)(b.Length * f), end = Math.Min(a.Length, (int)Math.Round(a.Length + (b.Length - a.Length) * f));
                    return b.Substring(0, n) + (end > n ? a.Substring(n, end - n) : "");
                }, null);
        }
    }
}
