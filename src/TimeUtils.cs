/*
 * Unix timestamps in whole seconds: now, and today's local date at a given time of day.
 */
using System;

public static class TimeUtils
{
    public static int GetCurrTimestampS()
    {
        return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    public static int GetTodayTimestamp(int hour = 0, int minute = 0, int second = 0)
    {
        DateTime today = DateTime.Today.Add(new TimeSpan(hour, minute, second));
        return (int)new DateTimeOffset(today).ToUnixTimeSeconds();
    }
}
