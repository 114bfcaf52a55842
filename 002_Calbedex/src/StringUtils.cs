using System.Collections.Generic;

internal static partial class StringUtils
{
    public static string JoinWithSeparator(string separator, string[] values)
    {
        return JoinWithSeparator(separator, (IEnumerable<string>)values, true);
    }
}
