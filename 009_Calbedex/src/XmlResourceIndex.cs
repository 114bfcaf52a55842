/*
 * Indexes the elements under one child of an XML file's root, keeping those whose key attribute
 * starts with the given root class and a fixed prefix, and renders one on request. Open returns
 * null for a missing file or empty class instead of throwing. GetSectionText picks an entry by
 * name and parameter count and writes its children of three named kinds through fixed formats,
 * skipping the rest.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

internal sealed class XmlResourceIndex
{
    private readonly Dictionary<string, XElement> topLevelDefinitions;

    private XmlResourceIndex(string path, string rootClass)
    {
        topLevelDefinitions = new();

        // If the root or the expected child is missing, the sequence is null and the index stays
        // empty; a malformed file throws from XDocument.Load, and Open does not catch it.
        IEnumerable<XElement>? root = XDocument.Load(path)
            .Root?.Element(StringTable.Get(1874160518))?
            .Elements(StringTable.Get(1874160568));

        foreach (XElement element in (root ?? Enumerable.Empty<XElement>()).Where(dvg => (string?)dvg.Attribute(StringTable.Get(1874118021)) is string dxf && dxf.StartsWith(rootClass)))
        {
            var key = (string)element.Attribute(StringTable.Get(1874118021))!;

            // A repeated key keeps the last element seen, since the indexer overwrites.
            if (!string.IsNullOrEmpty(key) && key.StartsWith(StringTable.Get(1874160555)))
            {
                topLevelDefinitions[key] = element;
            }
        }
    }

    public static XmlResourceIndex? Open(string configFilePath, string rootClass)
    {
        if (string.IsNullOrEmpty(configFilePath) || !File.Exists(configFilePath))
        {
            return null;
        }

        if (string.IsNullOrEmpty(rootClass)) return null;
        return new XmlResourceIndex(configFilePath, rootClass);
    }

    public string? GetSectionText(string keyName, int parameterCount)
    {
        if (topLevelDefinitions == null || topLevelDefinitions.Count == 0)
        {
            return null;
        }

        // Contains is a substring test, so keyName also matches longer names that begin with it;
        // among several matches, dictionary enumeration order decides which is taken.
        IEnumerable<XElement> matches = topLevelDefinitions
            .Where(kvp => kvp.Key.Contains(StringTable.Get(1874128287) + keyName)
                          && XmlResourceIndex.CountGenericParameters(kvp.Key) == parameterCount)
            .Select(kvp => kvp.Value);

        XElement? element = matches.FirstOrDefault();

        if (element == null)
        {
            return null;
        }

        StringBuilder sb = new StringBuilder();

        foreach (XElement topLevelKey in element.Elements())
        {
            string name = topLevelKey.Name.LocalName;

            string value = string.Concat(topLevelKey.Nodes().Select(bdg => bdg.ToString(SaveOptions.DisableFormatting)));

            if (name == StringTable.Get(1874160546) || name == StringTable.Get(1874160468))
            {
                sb.AppendFormat(StringTable.Get(1874160506), StringTable.Get(1874160489), name);

                // For example, "\n  a\n  b\n" trims to "a\n  b" and yields the lines "a" and "b";
                // a leftover '\r' is removed by the per-line Trim.
                foreach (string line in value.Trim().Split('\n'))
                {
                    sb.AppendFormat(StringTable.Get(1874160413), StringTable.Get(1874160489), line.Trim());
                }

                sb.AppendFormat(StringTable.Get(1874160398), StringTable.Get(1874160489), name);
            }
            else if (name == StringTable.Get(1874160454))
            {
                string? key = topLevelKey.Attribute(StringTable.Get(1874118021))?.Value;

                // Blank lines are dropped here, so " x \n\n y " gives "x" and "y" joined by the
                // separator entry; a missing attribute gives a null key, which formats as empty.
                string[] iValue = value.Split('\n').Select(@get => @get.Trim()).Where(predicate: s => s.Length > 0).ToArray();
                var values = string.Join(StringTable.Get(1874120500), iValue);


                sb.AppendFormat(StringTable.Get(1874160444), StringTable.Get(1874160489), key, values);
            }

        }

        return sb.ToString();
    }

    /// <summary>
    /// Counts comma-separated items between the first '(' and the last ')': "M(int,string)" gives
    /// 2, while "M()" and a declaration with no parentheses give 0.
    /// </summary>
    private static int CountGenericParameters(string declaration)
    {
        // Find the opening parenthesis
        int openParen = declaration.IndexOf('(');
        int closeParen = declaration.LastIndexOf(')');

        // Basic validation
        if (openParen < 0 || closeParen < openParen)
            return 0;

        // Extract content
        string content = declaration.Substring(openParen + 1, closeParen - openParen - 1);

        // Whitespace-only content counts as no parameters, so "M( )" gives 0 rather than 1.
        if (string.IsNullOrWhiteSpace(content))
            return 0;

        // Split by comma
        return content.Split(',').Length;
    }
}
