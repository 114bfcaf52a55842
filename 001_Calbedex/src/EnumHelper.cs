/*
 * Generic helpers over enums and sequences: picking the largest value in a list of enum values by
 * the default comparer, listing every value of an enum type, and treating a null sequence as
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal static class EnumHelper
{
	public static T MaxEnumValue<T>(List<T> values)
	{
		if (!typeof(T).IsEnum)
		{
			throw new ArgumentException(StringResolver.Resolve(539556007));
		}
		if (values == null || values.Count == 0)
		{
			throw new ArgumentException(StringResolver.Resolve(539555972));
		}
		// Seeding with the first item means ties keep the earliest one, since only a strictly
		// greater item replaces it.
		T result = values[0];
		foreach (T item in values)
		{
			if (Comparer<T>.Default.Compare(item, result) > 0)
			{
				result = item;
			}
		}
		return result;
	}

	public static IEnumerable<T> GetEnumValues<T>() where T : Enum
	{
		return Enum.GetValues(typeof(T)).Cast<T>();
	}

	public static bool IsEmpty<T>(this IEnumerable<T> source)
	{
		if (source != null)
		{
			return !source.Any();
		}
		return true;
	}
}
