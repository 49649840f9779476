/*
 * Time helpers. Game times are Unix timestamps: whole seconds since 1970-01-01 00:00 UTC (an int),
 * or milliseconds (a long) for the offline events sent to the server. A DateTime given to or taken
 * from these helpers is read as UTC whatever its Kind, so callers that want local dates shift by
 * the device's UTC offset themselves. Server time is kept by GameServerTimer, not here.
 */
using System;

public static class DateTimeUtils
{
    private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// The device clock's current time in seconds since the Unix epoch.
    /// </summary>
    public static int GetCurrentTime()
    {
        return DateTimeToUnixTime(DateTime.UtcNow);
    }

    public static long GetCurrentTimeInMs()
    {
        return AppUtils.GetCurrentUnixTimestampMillis();
    }

    public static int DateTimeToUnixTime(DateTime dateTime)
    {
        return (int)(dateTime - UnixEpoch).TotalSeconds;
    }

    public static DateTime UnixTimeToDateTime(int unixTime)
    {
        return UnixEpoch.AddSeconds(unixTime);
    }

    /// <summary>
    /// Whether the device's local hour falls in the part of the day: morning 6-12, day 12-18,
    /// evening 18-22, night 22-6.
    /// </summary>
    public static bool IsTimeOfDay(TimeOfDay timeOfDay)
    {
        int hour = DateTime.Now.Hour;
        switch (timeOfDay)
        {
            case TimeOfDay.Morning:
                return hour >= 6 && hour < 12;
            case TimeOfDay.Day:
                return hour >= 12 && hour < 18;
            case TimeOfDay.Evening:
                return hour >= 18 && hour < 22;
            case TimeOfDay.Night:
                return hour >= 22 || hour < 6;
            default:
                return false;
        }
    }
}
