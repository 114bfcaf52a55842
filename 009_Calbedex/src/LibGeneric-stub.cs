/*
 * Date helpers for Unix seconds, ISO week numbers, week-based stepping and finding an earlier
 * weekday, plus an HTTP client whose base URL and retry policy both come from one options object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Threading;
using System.Windows;
using System.Xml.Linq;
using MessageBoxCommands = TalbeZa.Core.SharedCommands.MessageBoxCommands;


internal sealed class AmfContainer : ValidatorBase<ConfigSnapshot>
{
}

// HTTP client.
internal sealed class ApiClient7 : ApiClient8
{
    private readonly RetryPolicy _loop;

    public ApiClient7(HttpClient e, ClientOptions o) : base(o.GetBaseUrl(), e)
    {
        // The retry policy is built from the same options that supplied the base URL.
        _loop = new RetryPolicy(o);
    }
}

internal static class DateTimeExtensions
{
    // Whole seconds since the Unix epoch.
    public static long ToUnixSeconds(this DateTimeOffset e)
    {
        // Ticks count 100 ns units from year 1, so dividing by 10^7 gives seconds, and 62135596800
        // seconds is the span from year 1 to 1970.
        return e.UtcDateTime.Ticks / 10000000L - 62135596800L;
    }

    // ISO-8601 week numbering
    public static int GetIsoWeekNumber(this DateTime e)
    {
        DayOfWeek wd = CultureInfo.InvariantCulture.Calendar.GetDayOfWeek(e);
        // Shifting Monday to Wednesday forward three days makes the FirstFourDayWeek rule give the
        // ISO week.
        if (wd >= DayOfWeek.Monday && wd <= DayOfWeek.Wednesday) e = e.AddDays(3);
        return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(
            e, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
    }

    // Add N weeks while keeping weekday
    public static DateTime AddWeeks(this DateTime e, int count)
    {
        int step = count > 0 ? 1 : -1;
        DateTime result = e;
        int wk = e.GetIsoWeekNumber(), added = 0;
        // A count of zero skips both loops and returns the input unchanged.
        while (added != count)
        {
            result = result.AddDays(step);
            int newWk = result.GetIsoWeekNumber();
            // Only an ISO week change counts as one week added, so moving forward stops on the
            // first Monday of the target week.
            if (newWk != wk) { wk = newWk; added += step; }
        }
        // Re-anchor weekday after crossing ISO week boundaries
        while (result.DayOfWeek != e.DayOfWeek)
        {
            DateTime next = result.AddDays(step);
            // The walk toward the original weekday ends at the target week's edge.
            if (next.GetIsoWeekNumber() != wk) break;
            result = next;
        }
        return result;
    }

    /// <summary>
    /// Returns the input itself when it already falls on the target day, otherwise steps back at
    /// most six days.
    /// </summary>
    public static DateTime GetPreviousDayOfWeek(this DateTime e, DayOfWeek target)
    {
        DateTime result = e;
        while (result.DayOfWeek != target) result = result.AddDays(-1);
        return result;
    }
}
