/*
 * Runs timers on game time from one hidden driver object that survives scene loads. Start returns
 * a TimerObject whose callback first runs after delay and then every interval: repeat -1 runs for
 * ever, 0 (or an interval of 0) runs once, and n runs n more times after the first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Framework
{
    public class TimerSystem : MonoBehaviour
    {
        private static TimerSystem driver;
        private static readonly List<TimerObject> timers = new List<TimerObject>();

        /// <param name="ignoreTimeScale">true counts real time; false, at every call, counts game time</param>
        public static TimerObject Start(Action<object> callback, bool ignoreTimeScale, float delay = 0, float interval = 0, int repeat = -1)
        {
            if (driver == null)
            {
                driver = new GameObject("TimerSystem").AddComponent<TimerSystem>();
                DontDestroyOnLoad(driver.gameObject);
            }
            var timer = new TimerObject(callback, ignoreTimeScale, delay, interval, repeat);
            timers.Add(timer);
            return timer;
        }

        private void Update()
        {
            foreach (var timer in timers.ToArray())
            {
                timer.Tick(timer.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime);
            }
            timers.RemoveAll(t => t.IsStopped);
        }
    }
}
