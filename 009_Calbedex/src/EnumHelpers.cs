using System;
using System.Collections.Generic;
using System.Linq;

internal static class EnumHelpers
{
    /// <summary>
    /// Returns the largest value under the enum's default comparer, and with equal values the first
    /// one wins.
    /// </summary>
    public static T MaxEnumValue<T>(List<T> modes)
    {
        // The type is checked at runtime because this overload has no Enum constraint.
        if (!typeof(T).IsEnum)
            throw new ArgumentException("T must be an enum type");

        // An empty list has no first element to start the scan from, so null and empty both throw.
        if (modes == null || modes.Count == 0)
            throw new ArgumentException("List of enums cannot be empty or null");

        T maxEnum = modes[0];
        foreach (T mode in modes)
            if (Comparer<T>.Default.Compare(mode, maxEnum) > 0)
                maxEnum = mode;

        return maxEnum;
    }

    public static IEnumerable<T> GetEnumValues<T>() where T : Enum
    {
        return Enum.GetValues(typeof(T)).Cast<T>();
    }

    /// <summary>
    /// Returns whether or not a generic IEnumerable is empty, or not.
    /// </summary>
    /// <typeparam name="T">
    /// Type of the values in the IEnumerable.
    /// </typeparam>
    /// <param name="values">
    /// Generic IEnumerable to check.
    /// </param>
    public static bool IsEmptyOrNull<T>(this IEnumerable<T> values)
    {
        if (values is null)
            return true;
        return !values.Any();
    }
}
