/*
 * Converts between DateTime values and whole seconds counted from the Unix epoch in UTC.
 */
using System;

public static class DateTimeHelper
{
    static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Seconds since 1 january 1970 (UTC).
    /// </summary>
    public static long Timestamp(this DateTime dateTime)
    {
        // The cast drops fractional seconds, and the subtraction ignores DateTimeKind, so local
        // times count as UTC.
        return (long)(dateTime - Epoch).TotalSeconds;
    }

    public static DateTime FromTimestamp(long timeStamp)
    {
        DateTime dateTime = Epoch;
        dateTime += TimeSpan.FromSeconds(timeStamp);
        return dateTime;
    }
}
