// Stand-in for DOTween (DG.Tweening): the shortcut tweens on engine objects that the game calls.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float f) { return f == 1 ? b : a + (b - a) * f; }

        static float Lerp(float a, float b, float f) { return f == 1 ? b : a + (b - a) * f; }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Tweener.Make(() => target.alpha, v => target.alpha = v, endValue, duration, Lerp, target);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Tweener.Make(() => target.color.a, v => target.color = new Color(target.color.r, target.color.g, target.color.b, v), endValue, duration, Lerp, target);
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration)
        {
            return Tweener.Make(() => target.value, v => target.value = v, endValue, duration, Lerp, target);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.Make(() => target.localScale, v => target.localScale = v, endValue, duration, Lerp, target);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.Make(() => target.position, v => target.position = v, endValue, duration, Lerp, target);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.Make(() => target.localPosition, v => target.localPosition = v, endValue, duration, Lerp, target);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Tweener.Make(() => target.localPosition.y, v => target.localPosition = new Vector3(target.localPosition.x, v, target.localPosition.z), endValue, duration, Lerp, target);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return Tweener.Make<Vector3>(() => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, Lerp, target);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return Tweener.Make(() => target.anchoredPosition.x, v => target.anchoredPosition = new Vector2(v, target.anchoredPosition.y), endValue, duration, Lerp, target);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return Tweener.Make(() => target.anchoredPosition.y, v => target.anchoredPosition = new Vector2(target.anchoredPosition.x, v), endValue, duration, Lerp, target);
        }

        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration)
        {
            return Tweener.Make(() => target.rotation, v => target.rotation = v, Quaternion.identity, duration,
                (a, b, f) => Quaternion.Slerp(a, Quaternion.LookRotation(towards - target.position), f), target);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, endValue, duration, mode, () => target.rotation, v => target.rotation = v);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, endValue, duration, mode, () => target.localRotationValue, v => target.localRotationValue = v);
        }

        static Tweener Rotate(Transform target, Vector3 endValue, float duration, RotateMode mode, Func<Quaternion> getter, Action<Quaternion> setter)
        {
            return Tweener.Make(getter, setter, Quaternion.Euler(endValue), duration, (a, b, f) => mode == RotateMode.LocalAxisAdd
                ? Quaternion.Mul(a, Quaternion.Euler(endValue * f))
                : mode == RotateMode.FastBeyond360 ? Quaternion.Euler(Lerp(a.eulerAngles, endValue, f))
                : Quaternion.Slerp(a, b, f), target);
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10)
        {
            return target.DOShakePosition(duration, new Vector3(strength, strength, strength), vibrato);
        }

        /// <summary>Random offsets that fade out; the shake ends where it began.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            // vibrato, randomness and snapping are ignored and a new random offset is drawn every
            // frame, whereas DOTween uses vibrato to set how many shakes occur.
            return Tweener.Make(() => target.localPosition, v => target.localPosition = v, Vector3.zero, duration, (origin, unused, f) =>
            {
                if (f >= 1 || f <= 0) return origin;
                float s = fadeOut ? 1 - f : 1;
                return origin + new Vector3(strength.x * UnityEngine.Random.Range(-1f, 1f), strength.y * UnityEngine.Random.Range(-1f, 1f), strength.z * UnityEngine.Random.Range(-1f, 1f)) * s;
            }, target).SetEase(Ease.Linear);
        }

        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution)
        {
            return Path(target, path, duration, () => target.position, v => target.position = v);
        }

        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution)
        {
            return Path(target, path, duration, () => target.localPosition, v => target.localPosition = v);
        }

        /// <summary>Along the straight segments from the start through every point, ending on the last.</summary>
        static Tweener Path(Transform target, Vector3[] path, float duration, Func<Vector3> getter, Action<Vector3> setter)
        {
            // pathType, pathMode and resolution are ignored, so a CatmullRom path runs as straight
            // lines rather than the curve DOTween builds; each point also gets an equal share of
            // the duration, not a share by distance.
            return Tweener.Make(getter, setter, path[path.Length - 1], duration, (start, end, f) =>
            {
                if (f >= 1) return end;
                float at = Math.Max(0, f) * path.Length;
                int i = (int)at;
                return Lerp(i == 0 ? start : path[i - 1], path[i], at - i);
            }, target);
        }
    }
}
