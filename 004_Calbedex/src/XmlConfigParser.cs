/*
 * Reads shape configuration XML into a ShapeLoader.ShapeItem's element and group lists and reports
 * its kind. The path overload loads the file, tries to repair text that fails to parse, and hands
 * the root to the element overload with no filter. That overload reads the kind attribute and
 * turns each group child into a ShapeGroup plus elements parsed from all its descendants. It
 * parses other direct children as elements with their level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

internal sealed class XmlConfigParser
{
    /// <summary>
    /// Parses each element whose local name passes the filter, where a null filter passes all; each
    /// one is tagged with the group index, and elements FromXml returns null for are dropped.
    /// </summary>
    private static List<Element2> ParseElements(List<XElement> elements, int groupIndex, Func<string, bool> filter)
    {
        var result = new List<Element2>();
        foreach (XElement element in elements)
        {
            if (filter != null && !filter(element.Name.LocalName))
            {
                continue;
            }

            Element2 parsed = Element2.FromXml(element, groupIndex);
            if (parsed != null)
            {
                result.Add(parsed);
            }
        }
        return result;
    }

    internal static void ParseConfig(XElement root, ref ShapeLoader.ShapeItem item, out ShapeLoader.ShapeKind kind, Dictionary<string, string[]> mapping, Func<string, bool> filter)
    {
        var elements = new List<Element2>();
        var groups = new List<ShapeLoader.ShapeGroup>();
        kind = ShapeLoader.ShapeKind.unknown;
        // With no root, the item is set to null and kind stays unknown.
        if (root == null)
        {
            item = null;
            return;
        }

        if (root.Attribute(StringTable.Get(-1170418552)) != null)
        {
            // Enum.Parse is case-sensitive and throws when the attribute names no ShapeKind
            // member.
            kind = (ShapeLoader.ShapeKind)Enum.Parse(typeof(ShapeLoader.ShapeKind), root.Attribute(StringTable.Get(-1170418552)).Value);
        }

        foreach (XElement child in root.Elements())
        {
            if (child.NodeType != XmlNodeType.Element)
            {
                continue;
            }

            if (child.Name == StringTable.Get(-1170418535))
            {
                // Groups are indexed 0, 1, 2 in document order, so each index equals the group's
                // position in the list; bool.Parse throws unless the text is true or false.
                var group = new ShapeLoader.ShapeGroup
                {
                    Index = groups.Count,
                    Name = child.Attribute(StringTable.Get(-1170373771)).Value,
                    Enabled = bool.Parse(child.Attribute(StringTable.Get(-1170418451)).Value)
                };
                groups.Add(group);
                // Descendants covers nested elements at every depth, not only the group's direct
                // children.
                List<XElement> descendants = child.Descendants().ToList();
                elements.AddRange(ParseElements(descendants, group.Index, filter));
                continue;
            }

            if (filter == null || filter(child.Name.LocalName))
            {
                XAttribute levelAttribute = child.Attribute(StringTable.Get(-1170418461));
                // A missing level attribute means level 0; int.Parse throws on text that is not a
                // number.
                int level = levelAttribute == null ? 0 : int.Parse(levelAttribute.Value);
                Element2 element = Element2.FromXml(child, level);
                if (element != null)
                {
                    elements.Add(element);
                }
            }
        }

        item.Elements = elements;
        item.Groups = groups;
    }

    internal static void ParseConfig(string path, ref ShapeLoader.ShapeItem item, out ShapeLoader.ShapeKind kind, Dictionary<string, string[]> mapping)
    {
        XElement root;
        try
        {
            root = XmlSource.LoadElement(path);
        }
        catch (XmlException exception)
        {
            // On a parse error the raw text is patched and parsed again; a second failure from
            // XElement.Parse is not caught here.
            string text = XmlSource.ReadText(path);
            if (exception.Message.Contains(StringTable.Get(-1170418441)))
            {
                text = text.Replace(StringTable.Get(-1170418484), string.Empty);
            }
            if (exception.Message.Contains(StringTable.Get(-1170418496)))
            {
                text = text.Replace(StringTable.Get(-1170418475), string.Empty);
            }

            var builder = new StringBuilder();
            int start = 0;
            // At each start marker, the text up to and including it is copied as is, and the span
            // up to the next end marker is copied with three substrings removed. Scanning then
            // resumes at that end marker, which is kept. For text aSbE with markers S and E, the
            // output is aS, then b cleaned, then E onward.
            int index = text.IndexOf(StringTable.Get(-1170417880), start, StringComparison.Ordinal);
            while (index != -1)
            {
                int contentStart = index + StringTable.Get(-1170417880).Length;
                builder.Append(text, start, contentStart - start);
                int end = text.IndexOf(StringTable.Get(-1170417860), contentStart, StringComparison.Ordinal);
                string content = text.Substring(contentStart, end - contentStart).Replace(StringTable.Get(-1170417871), string.Empty);
                content = content.Replace(StringTable.Get(-1170385983), string.Empty);
                content = content.Replace(StringTable.Get(-1170417911), string.Empty);
                builder.Append(content);
                start = end;
                index = text.IndexOf(StringTable.Get(-1170417880), start, StringComparison.Ordinal);
            }
            builder.Append(text, start, text.Length - start);
            root = XElement.Parse(builder.ToString());
        }

        // A null filter keeps every element.
        ParseConfig(root, ref item, out kind, mapping, null);
    }
}
