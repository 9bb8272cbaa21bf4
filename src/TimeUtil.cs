/*
 * Millisecond unit constants plus helpers that read the local clock and format Unix-second
 * timestamps as local date strings.
 */
using System;

public class TimeUtil
{
    public static long SECOND = 1000;
    public static long MIN = 60 * SECOND;
    public static long HOUR = 60 * MIN;
    public static long DAY = 24 * HOUR;
    public static long MONTH = 30 * DAY;
    public static long YEAR = 12 * MONTH;

    public static string Now()
    {
        return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss: fff");
    }

    public static long nowTS()
    {
        var now = DateTime.Now;
        // Months count as 30 days and years as twelve such months, so this is a weighted sum of
        // clock fields rather than time since an epoch.
        return now.Year * YEAR + now.Month * MONTH + now.Day * DAY + now.Hour * HOUR +
               now.Minute * MIN + now.Second * SECOND + now.Millisecond;
    }

    public static int nowSecond()
    {
        return DateTime.Now.Second;
    }

    public static string NormalizeTimpstamp(long timpStamp)
    {
        var startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        // DateTime ticks are 100 ns, so each second is 10,000,000 ticks.
        long lTime = timpStamp * 10000000;
        TimeSpan toNow = new TimeSpan(lTime);
        return startTime.Add(toNow).ToString("yyyy-MM-dd HH:mm:ss");
    }
}
