/*
 * Builds four lookup strings from two ids, reading null as empty: ("C", "F") gives "C", "F",
 * "F.0.C" and "C.0.F".
 */
using System.Collections.Generic;

internal static class NameVariants
{
    public static IReadOnlyCollection<string> Build(string categoryId, string familyId)
    {
        var combinations = new List<string>();
        combinations.Add(categoryId ?? (categoryId = string.Empty));
        combinations.Add(familyId ?? (familyId = string.Empty));
        combinations.Add(familyId + ".0." + categoryId);
        combinations.Add(categoryId + ".0." + familyId);
        return combinations;
    }
}
