/*
 * Joins a string array by casting it and delegating to another Join overload of this partial
 * class.
 */
using System.Collections.Generic;

internal static partial class StringHelpers
{
    public static string Join(string separator, string[] values)
    {
        return Join(separator, (IEnumerable<string>)values, true);
    }
}
