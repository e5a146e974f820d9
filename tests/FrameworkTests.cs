/*
 * Exercises framework pieces directly: TimerSystem on scaled game time, ObjectPool's reuse and
 * callback order, EventSystem's broadcast by id, and TimeUtils' local-day timestamps. Tests that
 * touch the engine reset it with Fresh.Engine, which also empties the timer list and handler
 * table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Framework;
using UnityEngine;
using Xunit;

/// <summary>The game's timers, pools, events and timestamps.</summary>
public class FrameworkTests
{
    [Fact]
    public void ATimerFirstRunsAfterItsDelayThenEveryIntervalOnGameTime()
    {
        Fresh.Engine();
        int forever = 0, once = 0, single = 0;
        // Per the counts below, the second timer, with its trailing 0, and the third, with no
        // interval, each run only once.
        TimerSystem.Start(o => forever++, false, 1, 0.5f);
        TimerSystem.Start(o => once++, false, 0.1f, 0.1f, 0);
        TimerSystem.Start(o => single++, false, 0.2f);
        Fresh.Frames(0.9f);
        // forever first fires at 1 s, so the count is 0 at 0.9 s and 1 at 1.1 s. It fires again at
        // 1.5 and 2.0 s, giving 3 at 2.1 s.
        Assert.Equal(0, forever);
        Fresh.Frames(0.2f);
        Assert.Equal(1, forever);
        Fresh.Frames(1);
        Assert.Equal(3, forever);
        Assert.Equal(1, once);
        Assert.Equal(1, single);
        // At half speed, one second of frames is 0.5 s of game time, from 2.1 to 2.6 s. Only the
        // run at 2.5 s happens, so the count is 4, not 5.
        Time.timeScale = 0.5f;
        Fresh.Frames(1);
        Assert.Equal(4, forever);
        Time.timeScale = 1;
    }

    [Fact]
    public void APausedTimerHoldsUntilRestartedAndAStoppedOneEndsForGood()
    {
        Fresh.Engine();
        int paused = 0, stopped = 0;
        // Both timers fire in the first frame because their delay is 0. Then a is paused and b
        // stopped, so neither counts during the 3 s that follow.
        var a = TimerSystem.Start(o => paused++, false, 0, 1);
        var b = TimerSystem.Start(o => stopped++, false, 0, 1);
        Fresh.Frames(0.1f);
        a.Pause();
        b.Stop();
        Fresh.Frames(3);
        Assert.Equal(1, paused);
        Assert.Equal(1, stopped);
        // Restart resumes a, which fires at 0.5 and 1.0 s to reach 3. The stopped b ignores the
        // restart.
        a.Restart(0.5f, 0.5f);
        b.Restart(0.5f, 0.5f);
        Fresh.Frames(1.1f);
        Assert.Equal(3, paused);
        Assert.Equal(1, stopped);
    }

    [Fact]
    public void APoolReusesWhatItTookBackAndListsWhatIsHandedOut()
    {
        var made = new List<object>();
        var log = new List<string>();
        // The callbacks are create, destroy, enable and disable. The log below shows enable on
        // each Get, disable on Remove and Clear(false), and destroy on Clear(true).
        var pool = new ObjectPool(() => { var o = new object(); made.Add(o); return o; }, o => log.Add("destroy"), o => log.Add("enable"), o => log.Add("disable"));
        var first = pool.Get();
        var second = pool.Get();
        pool.Remove(first);
        Assert.Same(first, pool.Get());
        Assert.Equal(2, made.Count);
        // GetAll yields second, then first, the order in which they were last handed out.
        Assert.Equal(new[] { first, second }, pool.GetAll().ToArray().Reverse());
        // Clear(false) disables both objects and keeps them, so the next Get makes nothing new.
        // Clear(true) destroys them, so the Get after it builds a third object.
        pool.Clear(false);
        Assert.Empty(pool.GetAll());
        Assert.Equal(new[] { "enable", "enable", "disable", "enable", "disable", "disable" }, log);
        Assert.Contains(pool.Get(), made);
        Assert.Equal(2, made.Count);
        log.Clear();
        pool.Clear(true);
        Assert.Equal(new[] { "destroy", "destroy" }, log);
        pool.Get();
        Assert.Equal(3, made.Count);
    }

    [Fact]
    public void ABroadcastReachesOnlyTheHandlersOfItsId()
    {
        Fresh.Engine();
        var got = new List<string>();
        Framework.EventSystem.Register(EventDefine.UI_MAIN_BUY, o => got.Add("a" + o));
        Framework.EventSystem.Register(EventDefine.UI_MAIN_BUY, o => got.Add("b" + o));
        Framework.EventSystem.Register(EventDefine.GAME_ENTER_ROAD, o => got.Add("road"));
        Framework.EventSystem.Broadcast(EventDefine.UI_MAIN_BUY, 1);
        // No handler is registered for UI_MONEY, so this adds nothing, and GAME_ENTER_ROAD's
        // handler never runs.
        Framework.EventSystem.Broadcast(EventDefine.UI_MONEY);
        Assert.Equal(new[] { "a1", "b1" }, got);
    }

    [Fact]
    public void TodaysTimestampIsLocalMidnightPlusTheTimeOfDay()
    {
        int midnight = TimeUtils.GetTodayTimestamp();
        var local = DateTimeOffset.FromUnixTimeSeconds(midnight).ToLocalTime();
        // Converted back to local time, the timestamp falls on today's midnight. The time 23:59:59
        // adds 86399 s.
        Assert.Equal(DateTime.Today, local.DateTime);
        Assert.Equal(midnight + 86399, TimeUtils.GetTodayTimestamp(23, 59, 59));
        Assert.InRange(TimeUtils.GetCurrTimestampS() - midnight, 0, 86400);
    }
}
