using System;
using System.Globalization;

/// <summary>
/// Server-synchronised clock in local wall-clock time. Setting Now (from the login time) keeps the offset between
/// the server and this machine, so Now then advances with the machine's clock: the time the game started plus the
/// engine's real time since then. Second and millisecond values count from the
/// Unix epoch, so they compare with GDateTimeUTC values of the same moment.
/// </summary>
public class GDateTime
{
    static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    // Server time minus machine time.
    static TimeSpan offset = TimeSpan.Zero;
    static readonly DateTime started = DateTime.UtcNow;

    static DateTime MachineUtc
    {
        get { return started.AddSeconds(UnityEngine.Time.realtimeSinceStartup); }
    }

    DateTime time;

    GDateTime(DateTime time)
    {
        this.time = time;
    }

    /// <summary>
    /// Parses s with the given format as local time; a missing or malformed value gives DateTime.MinValue.
    /// </summary>
    public GDateTime(string s, string fmt)
    {
        if (!DateTime.TryParseExact(s, fmt, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out time))
            time = DateTime.MinValue;
    }

    public static GDateTime Now
    {
        get { return new GDateTime(ServerNowUtc.ToLocalTime()); }
        set { offset = value.time.ToUniversalTime() - MachineUtc; }
    }

    internal static DateTime ServerNowUtc
    {
        get { return MachineUtc + offset; }
    }

    public long Ticks
    {
        get { return time.Ticks; }
    }

    public DateTime GetDateTime()
    {
        return time;
    }

    public int GetYourMonthDay()
    {
        return time.Year * 10000 + time.Month * 100 + time.Day;
    }

    public long GetTimeSecond()
    {
        return GetTimeMilliSecond() / 1000;
    }

    public long GetTimeMilliSecond()
    {
        return (time.ToUniversalTime() - Epoch).Ticks / TimeSpan.TicksPerMillisecond;
    }

    public void SetSecondTime(long s)
    {
        time = Epoch.AddSeconds(s).ToLocalTime();
    }

    public string ToString(string fmt)
    {
        return time.ToString(fmt, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Local date and time of a Unix-epoch millisecond value.
    /// </summary>
    public static DateTime GetDateMilliTime(long t)
    {
        return Epoch.AddMilliseconds(t).ToLocalTime();
    }

    public static DateTime GetDateTimeString(string s)
    {
        return new GDateTime(s, "yyyyMMddHHmmss").time;
    }
}
