using System;
using UnityEngine;

public static class DateTimeUtils
{
    public const int SECONDS_IN_DAY = 86400;

    private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    // The device clock at app start, taken back from first use; the time since follows the player's clock (Time.realtimeSinceStartup).
    private static DateTime _startTime = DateTime.UtcNow.AddSeconds(-Time.realtimeSinceStartup);

    private static DateTime UtcNow
    {
        // Advances with realtimeSinceStartup, so device clock changes made after start are not
        // seen.
        get { return _startTime.AddSeconds(Time.realtimeSinceStartup); }
    }

    // Unix time in seconds. The device clock is the only clock here, so deviceTime changes nothing.
    public static int GetCurrentTime(bool deviceTime = false)
    {
        return DateTimeToUnixTime(UtcNow);
    }

    public static long GetCurrentTimeInMs()
    {
        return (long)(UtcNow - Epoch).TotalMilliseconds;
    }

    public static int DateTimeToUnixTime(DateTime time)
    {
        // Fractions are dropped, so 1.9 s after the epoch gives 1. Unspecified kinds are treated
        // as local by ToUniversalTime.
        return (int)(time.ToUniversalTime() - Epoch).TotalSeconds;
    }

    public static DateTime UnixTimeToDateTime(int unixTime)
    {
        // Returns local time, which DateTimeToUnixTime converts back to the same seconds.
        return Epoch.AddSeconds(unixTime).ToLocalTime();
    }
}
