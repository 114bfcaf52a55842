/*
 * Date helpers: MinOrNull returns the earliest non-null date, or null for a null or all-null
 * array. MaxDate treats nulls as DateTime.MinValue. FormatUtc writes an invariant UTC timestamp
 * ending in Z.
 */
using System;
using System.Linq;

internal static class DateTimeHelpers
{
    public static DateTime? MinOrNull(DateTime?[] dates)
    {
        return dates == null ? null : dates.Where(d => d.HasValue).Min();
    }

    public static DateTime MaxDate(DateTime?[] dates)
    {
        return dates.Max(d => d.GetValueOrDefault());
    }

    public static string FormatUtc(DateTime date)
    {
        return date.ToUniversalTime().ToString(@"yyyy-MM-ddTHH\:mm\:ssZ", System.Globalization.DateTimeFormatInfo.InvariantInfo);
    }
}
