/*
 * One timer of TimerSystem. Pause holds it, Restart starts it again from now with new values
 * (also after a pause), and Stop ends it for good.
 */
using System;

namespace Framework
{
    public class TimerObject
    {
        private readonly Action<object> callback;
        internal readonly bool ignoreTimeScale;
        private float wait;
        private float interval;
        private int repeat;
        private int count;
        private bool paused;

        internal bool IsStopped { get; private set; }

        internal TimerObject(Action<object> callback, bool ignoreTimeScale, float delay, float interval, int repeat)
        {
            this.callback = callback;
            this.ignoreTimeScale = ignoreTimeScale;
            Restart(delay, interval, repeat);
        }

        public void Pause()
        {
            paused = true;
        }

        public void Restart(float delay, float interval, int repeat = -1)
        {
            wait = delay;
            this.interval = interval;
            this.repeat = repeat;
            count = 0;
            paused = false;
        }

        public void Stop()
        {
            IsStopped = true;
        }

        internal void Tick(float deltaTime)
        {
            if (paused || IsStopped)
                return;
            // Any overshoot below zero is kept and carried into the next interval, so the calls
            // keep their spacing.
            wait -= deltaTime;
            // A long frame can make several calls: with interval 0.5, wait 0.1 and a deltaTime of
            // 1.2, wait runs -1.1, -0.6, -0.1 and ends at 0.4 after three calls.
            while (wait <= 0 && !paused && !IsStopped)
            {
                count++;
                // Decided before the callback, so a callback that pauses or stops the timer ends
                // the loop. With repeat 2, counts 1 and 2 go on and count 3 stops: three calls in
                // all.
                if (repeat == 0 || interval <= 0 || (repeat > 0 && count > repeat))
                    IsStopped = true;
                else
                    wait += interval;
                callback(this);
            }
        }
    }
}
