/*
 * Date helpers for Unix seconds and ISO week arithmetic. AddIsoWeeks counts weeks through
 * GetIsoWeekNumber.
 */
using System;
using System.Globalization;

internal static class DateTimeExtensions
{
    public static long ToUnixTime(this DateTimeOffset value)
    {
        // Ticks are 100 ns units from year 1, so dividing by ten million gives whole seconds with
        // the fraction dropped. Subtracting the seconds up to the Unix epoch then rebases them.
        return value.UtcDateTime.Ticks / 10000000 - 62135596800L;
    }

    public static int GetIsoWeekNumber(this DateTime value)
    {
        // Moving Monday to Wednesday three days on lands on Thursday to Saturday of the same ISO
        // week. A late-December Monday in ISO week 1 therefore reports 1, not 53.
        switch (CultureInfo.InvariantCulture.Calendar.GetDayOfWeek(value))
        {
            case DayOfWeek.Monday:
            case DayOfWeek.Tuesday:
            case DayOfWeek.Wednesday:
                value = value.AddDays(3.0);
                break;
        }
        return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(value, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
    }

    public static DateTime AddIsoWeeks(this DateTime value, int weeks)
    {
        int step = ((weeks > 0) ? 1 : (-1));
        DateTime result = value;
        int currentWeek = result.GetIsoWeekNumber();
        int counted = 0;
        // Each change of week number counts as one week crossed. Forward steps enter a new week on
        // its Monday and backward steps on its Sunday.
        while (counted != weeks)
        {
            result = result.AddDays(step);
            int week = result.GetIsoWeekNumber();
            if (week != currentWeek)
            {
                currentWeek = week;
                counted += step;
            }
        }
        // Continues in the same direction to the starting weekday without leaving the week
        // reached. A weeks value of zero returns the input unchanged.
        while (result.DayOfWeek != value.DayOfWeek)
        {
            DateTime next = result.AddDays(step);
            if (next.GetIsoWeekNumber() != currentWeek)
            {
                break;
            }
            result = next;
        }
        return result;
    }

    public static DateTime PreviousDayOfWeek(this DateTime value, DayOfWeek day)
    {
        DateTime result = value;
        // Returns the input itself when it already falls on that day, otherwise steps back at most
        // six days, keeping the time of day.
        while (result.DayOfWeek != day)
        {
            result = result.AddDays(-1.0);
        }
        return result;
    }
}
