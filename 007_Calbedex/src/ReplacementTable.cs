using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Security;

sealed class ReplacementTable
{
    private static readonly KeyValuePair<string, string>[] lam = new[]{
        new KeyValuePair<string, string>("[document name]", "Revit"),
        new KeyValuePair<string, string>("[<document name>]", "Revit"),
        new KeyValuePair<string, string>("[RevitServerDocumentName]", "Revit Server"),
        new KeyValuePair<string, string>("[<RevitServerDocumentName>]", "Revit Server"),
        new KeyValuePair<string, string>("[task name]", "Upload to CalbedexCloud"),
        new KeyValuePair<string, string>("[file name]", string.Empty),
        new KeyValuePair<string, string>("[revit detach file]", string.Empty),
        new KeyValuePair<string, string>("[revisions current district]", string.Empty),
        new KeyValuePair<string, string>("[issue time]", string.Empty),
        new KeyValuePair<string, string>("[path]", string.Empty),
    };
    /// <summary>
    /// True only when no placeholder key appears and the text contains three adjacent angle-bracket
    /// groups, optionally wrapped in hyphens.
    /// </summary>
    public static bool IsSafeText(string e) =>
        lam.Any(f => e.Contains(f.Key)) is false
        && Regex.IsMatch(e, "-*<[^<[]*><[^<[]*><[^<[]*>-*");
    /// <summary>
    /// Null input is returned unchanged. Entries whose value is "Revit" take o instead when o is
    /// non-null; every other key maps to its fixed value.
    /// </summary>
    public static string ApplyReplacements(string e, string o)
    {
        if (e is null) return e;
        e = lam.Aggregate(e, (p, f) => p.Replace(f.Key, o is { } g && f.Value == "Revit" ? g : f.Value));
        // Runs after key replacement, so it removes any three-bracket group with surrounding
        // hyphens that is left.
        return Regex.Replace(e, "-*<[^<[]*><[^<[]*><[^<[]*>-*", string.Empty);
    }
    public static string GetDefaultValue() =>
        "How to resolve file name placeholders";
    public static string EscapeXml(string e) =>
        SecurityElement.Escape(e);
}
