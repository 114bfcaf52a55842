using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;

internal sealed class XmlDocReader
{
    private readonly Dictionary<string, XElement> members;

    private XmlDocReader(string path, string prefix)
    {
        members = new Dictionary<string, XElement>();

        // A file without a root or the expected child element gives an empty member set instead of
        // throwing.
        IEnumerable<XElement> elements = XDocument.Load(path).Root?.Element(ResourceStringLoader.LookupString(1372495161))?.Elements(ResourceStringLoader.LookupString(1372495147)) ?? Enumerable.Empty<XElement>();

        elements = elements.Where(e =>
        {
            string name = (string)e.Attribute(ResourceStringLoader.LookupString(1372533673));

            // The first filter keeps members whose name attribute starts with the caller's prefix.
            return name != null && name.StartsWith(prefix);
        });

        foreach (XElement element in elements)
        {
            string name = (string)element.Attribute(ResourceStringLoader.LookupString(1372533673));

            // The second filter additionally requires a fixed looked-up prefix. A member must pass
            // both filters to be kept.
            if (string.IsNullOrEmpty(name) || !name.StartsWith(ResourceStringLoader.LookupString(1372495126)))
            {
                continue;
            } // if

            members[name] = element;
        } // foreach
    } // XmlDocReader

    public static XmlDocReader Open(string path, string prefix)
    {
        // Returns null rather than throwing when the path is empty, the file is missing or no
        // prefix is given.
        if (string.IsNullOrEmpty(path) || !File.Exists(path))
        {
            return null;
        } // if

        if (string.IsNullOrEmpty(prefix))
        {
            return null;
        } // if

        return new XmlDocReader(path, prefix);
    } // Open

    public string FormatMemberDoc(string memberName, int paramCount)
    {
        if (members == null || members.Count == 0)
        {
            return null;
        } // if

        // A member matches when its key contains the looked-up marker followed by the name, and it
        // has exactly paramCount parameters. If several match, the first in dictionary order is
        // used.
        var matches = members.Where(e => e.Key.Contains(ResourceStringLoader.LookupString(1372527539) + memberName) && CountParameters(e.Key) == paramCount);
        var member = matches.Select(e => e.Value).FirstOrDefault();

        if (member == null)
        {
            return null;
        } // if

        StringBuilder builder = new StringBuilder();

        foreach (var child in member.Elements())
        {
            string tag = child.Name.LocalName;
            // Child markup is kept as raw XML text rather than flattened to plain text.
            string text = string.Concat(child.Nodes().Select(e => e.ToString(SaveOptions.DisableFormatting)));

            if (tag == ResourceStringLoader.LookupString(1372495133) || tag == ResourceStringLoader.LookupString(1372495119))
            {
                builder.AppendFormat(ResourceStringLoader.LookupString(1372495077), ResourceStringLoader.LookupString(1372495060), tag);

                // Each line of the block is trimmed and written on its own, between opening and
                // closing lines that carry the tag name.
                foreach (string line in text.Trim().Split('\n'))
                {
                    builder.AppendFormat(ResourceStringLoader.LookupString(1372495040), ResourceStringLoader.LookupString(1372495060), line.Trim());
                } // foreach

                builder.AppendFormat(ResourceStringLoader.LookupString(1372495025), ResourceStringLoader.LookupString(1372495060), tag);
            }
            else if (tag == ResourceStringLoader.LookupString(1372495097))
            {
                string paramName = child.Attribute(ResourceStringLoader.LookupString(1372533673))?.Value;
                // Blank lines are dropped, and the remaining lines are joined into one
                // description.
                string description = string.Join(ResourceStringLoader.LookupString(1372535064), text.Split('\n').Select(e => e.Trim()).Where(e => e.Length > 0));

                builder.AppendFormat(ResourceStringLoader.LookupString(1372495015), ResourceStringLoader.LookupString(1372495060), paramName, description);
            } // if
        } // foreach

        return builder.ToString();
    } // FormatMemberDoc

    private static int CountParameters(string memberKey)
    {
        // For example, "M:A.B(System.Int32,System.String)" gives 2. A key without parentheses
        // gives 0, and "M:A.B()" also gives 0.
        int open = memberKey.IndexOf('(');
        int close = memberKey.LastIndexOf(')');

        if (open < 0 || close < open)
        {
            return 0;
        } // if

        string parameters = memberKey.Substring(open + 1, close - open - 1);

        if (string.IsNullOrWhiteSpace(parameters))
        {
            return 0;
        } // if

        return parameters.Split(',').Length;
    } // CountParameters
} // XmlDocReader
