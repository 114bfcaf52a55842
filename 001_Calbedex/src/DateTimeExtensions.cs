/*
 * Unix-time conversion and ISO 8601 week helpers on the invariant calendar.
 */
using System;
using System.Globalization;

internal static class DateTimeExtensions
{
	public static long ToUnixTimestamp(this DateTimeOffset value)
	{
		// Whole seconds since year 1, minus the seconds from then to 1970.
		return (value.UtcDateTime.Ticks / 10000000) - 62135596800L;
	}

	public static int GetIsoWeekOfYear(this DateTime date)
	{
		DayOfWeek dayOfWeek = CultureInfo.InvariantCulture.Calendar.GetDayOfWeek(date);
		// Moving Monday to Wednesday three days ahead keeps them in their week but past Thursday,
		// so year-end days get ISO rather than .NET week numbers.
		if (dayOfWeek >= DayOfWeek.Monday && dayOfWeek <= DayOfWeek.Wednesday)
		{
			date = date.AddDays(3);
		}
		return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(date, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
	}

	public static DateTime AddIsoWeeks(this DateTime date, int weeks)
	{
		int num = ((weeks > 0) ? 1 : (-1));
		DateTime dateTime = date;
		int num2 = date.GetIsoWeekOfYear();
		int num3 = 0;
		// Steps day by day, counting week-number changes until reaching weeks; zero weeks returns
		// date unchanged.
		while (num3 != weeks)
		{
			dateTime = dateTime.AddDays(num);
			int num4 = dateTime.GetIsoWeekOfYear();
			if (num4 != num2)
			{
				num2 = num4;
				num3 += num;
			}
		}
		DateTime result;
		// Then moves toward date's weekday without leaving the week reached.
		while (dateTime.DayOfWeek != date.DayOfWeek)
		{
			result = dateTime.AddDays(num);
			if (result.GetIsoWeekOfYear() != num2)
			{
				break;
			}
			dateTime = result;
		}
		return dateTime;
	}

	public static DateTime ToPreviousDayOfWeek(this DateTime date, DayOfWeek dayOfWeek)
	{
		DateTime dateTime = date;
		while (dateTime.DayOfWeek != dayOfWeek)
		{
			dateTime = dateTime.AddDays(-1L);
		}
		return dateTime;
	}
}
