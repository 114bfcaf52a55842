/// <summary>
/// Builds display strings from resolved text fragments: a number wrapped in fixed text, a pattern
/// naming a value twice, and a four-entry list combining two strings.
/// </summary>
internal static class LabelFormatter
{
    public static string FormatNumber(int value)
    {
        return StringResolver.Resolve(539576464) + value.ToString(StringResolver.Resolve(539619084)) + StringResolver.Resolve(539576370);
    }
    public static string FormatNamedValue(string name, int value)
    {
        // The name appears twice, and the value uses the same format string as FormatNumber.
        return string.Concat(
        [
            name,
            StringResolver.Resolve(539576414),
            name,
            StringResolver.Resolve(539578272),
            value.ToString(StringResolver.Resolve(539619084)),
            StringResolver.Resolve(539578260)
        ]);
    }
    public static System.Collections.Generic.IReadOnlyCollection<string> BuildPairs(string first, string second)
    {
        System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
        list.Add((first ?? string.Empty));
        list.Add((second ?? string.Empty));
        // String + treats null as empty, so these entries need no ?? guard. This entry puts second
        // before first.
        list.Add(second + StringResolver.Resolve(539609112) + first);
        list.Add(first + StringResolver.Resolve(539609112) + second);
        return list;
    }
}
