using System;

/// <summary>
/// The same server-synchronised clock as GDateTime, held in UTC; millisecond values count from the Unix epoch.
/// </summary>
public class GDateTimeUTC
{
    static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    DateTime time;

    GDateTimeUTC(DateTime time)
    {
        this.time = time.ToUniversalTime();
    }

    public static GDateTimeUTC Now
    {
        get { return new GDateTimeUTC(GDateTime.ServerNowUtc); }
    }

    public long GetTimeMilliSecond()
    {
        return (time - Epoch).Ticks / TimeSpan.TicksPerMillisecond;
    }

    public static long GetDateMilliSecondTime()
    {
        return Now.GetTimeMilliSecond();
    }

    /// <summary>
    /// Local date and time of a Unix-epoch millisecond value (callers compare it with DateTime.Now).
    /// </summary>
    public static DateTime GetDateMilliTime(long t)
    {
        return GDateTime.GetDateMilliTime(t);
    }
}
