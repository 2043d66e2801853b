using System;

public static class DateTimeUtils
{
    public const int SECONDS_IN_DAY = 86400;

    private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    // Unix time in seconds. The device clock is the only clock here, so deviceTime changes nothing.
    public static int GetCurrentTime(bool deviceTime = false)
    {
        return DateTimeToUnixTime(DateTime.UtcNow);
    }

    public static long GetCurrentTimeInMs()
    {
        return (long)(DateTime.UtcNow - Epoch).TotalMilliseconds;
    }

    public static int DateTimeToUnixTime(DateTime time)
    {
        return (int)(time.ToUniversalTime() - Epoch).TotalSeconds;
    }

    public static DateTime UnixTimeToDateTime(int unixTime)
    {
        return Epoch.AddSeconds(unixTime).ToLocalTime();
    }
}
