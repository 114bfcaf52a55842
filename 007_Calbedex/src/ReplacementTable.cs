/*
 * Resolves placeholder keys in text to fixed names or a document name, strips runs of three
 * adjacent angle-bracket groups, and tests text against the same key list and pattern.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Security;

sealed class ReplacementTable
{
    /// <summary>
    /// Array order is the order in which ApplyReplacements substitutes the keys. A replacement
    /// value that contains a later key would be replaced again.
    /// </summary>
    private static readonly KeyValuePair<string, string>[] placeholders = new[]{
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
    /// True only when text contains none of the keys and does contain at least one match of the
    /// three-group pattern; a null text throws from Contains.
    /// </summary>
    public static bool IsSafeText(string text) =>
        placeholders.Any(placeholder => text.Contains(placeholder.Key)) is false
        && Regex.IsMatch(text, "-*<[^<[]*><[^<[]*><[^<[]*>-*");
    /// <summary>
    /// Null input is returned unchanged. Entries whose value is "Revit" take documentName instead when it is
    /// non-null; every other key maps to its fixed value.
    /// </summary>
    public static string ApplyReplacements(string text, string documentName)
    {
        if (text is null) return text;
        // Only the two entries whose value is exactly "Revit" use documentName. For example, with
        // "A", "[document name].rvt" becomes "A.rvt", while "[RevitServerDocumentName]" still
        // becomes "Revit Server".
        text = placeholders.Aggregate(text, (result, placeholder) => result.Replace(placeholder.Key, documentName is { } name && placeholder.Value == "Revit" ? name : placeholder.Value));
        // Removes each run of three adjacent <...> groups together with any hyphens around it;
        // "a-<x><y><z>-b" becomes "ab".
        return Regex.Replace(text, "-*<[^<[]*><[^<[]*><[^<[]*>-*", string.Empty);
    }
    public static string GetDefaultValue() =>
        "How to resolve file name placeholders";
    public static string EscapeXml(string text) =>
        SecurityElement.Escape(text);
}
