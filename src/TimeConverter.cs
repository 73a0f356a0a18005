using System;

/// <summary>
/// Reads a league's start timestamp (ms since the epoch): the challenge lasts one day from it.
/// </summary>
public class TimeConverter
{
    const long dayMs = 24L * 60 * 60 * 1000;
    /// <summary>
    /// 2018-01-01 00:00 UTC in ms since the epoch: a challenge starting that day is number 1.
    /// </summary>
    const long firstChallengeDayMs = 1514764800000L;

    long stamp;

    /// <summary>
    /// More than a day has passed since the timestamp; false while none is set.
    /// </summary>
    public bool stampOverdue
    {
        get { return stamp != 0 && NowMs() - stamp > dayMs; }
    }

    public void setTimeStamp(long ms)
    {
        stamp = ms;
    }

    public string ChallengeNumber()
    {
        return ((stamp - firstChallengeDayMs) / dayMs + 1).ToString();
    }

    /// <summary>
    /// Time left of the day-long challenge, e.g. "5h 12m"; "0h 0m" once it is over.
    /// </summary>
    public string TimeLeft()
    {
        var left = TimeSpan.FromMilliseconds(Math.Max(stamp + dayMs - NowMs(), 0));
        return string.Format("{0}h {1}m", (int)left.TotalHours, left.Minutes);
    }

    /// <summary>
    /// Whole days from the timestamp to now (0 for a stamp less than a day in the future).
    /// </summary>
    public static int DaysPassed(long stampMs)
    {
        return (int)((NowMs() - stampMs) / dayMs);
    }

    static long NowMs()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }
}
