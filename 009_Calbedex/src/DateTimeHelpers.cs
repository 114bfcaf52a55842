/*
 * Reduces arrays of nullable dates to their earliest or latest value, and formats a date as an
 * invariant UTC timestamp string.
 */
using System;
using System.Linq;

internal static class DateTimeHelpers {
    public static DateTime? MinOfNullableDates(DateTime?[]? input)
    {
        if (input == null) 
            return null;

        return input.Where(o => o != null).Min();
    }

    public static DateTime MaxOfNullableDates(DateTime?[] input)
    {
        // Null entries count as DateTime.MinValue, and an empty array throws.
        return input.Max(o => o.GetValueOrDefault());
    }

    public static string FormatUtc(DateTime input)
    {
        return input.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss.fffffffK", System.Globalization.DateTimeFormatInfo.InvariantInfo);
    }
}
