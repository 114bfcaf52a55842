/*
 * Builds generated source text as two StringBuilders, a header and a class body, with all fixed
 * text fetched from StringTable.qlt by numeric key. The header has three fixed lines and, when
 * requested, an import block taken from CollectTypes. The body wraps the owner's language code,
 * its optional header text, and one member block per request in groups whose ich is empty. Each
 * member block adds extra lines when decimal types appear, and it builds its name and parameter
 * list from the request's fields.
 */
#pragma warning disable
#nullable disable
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal sealed class ClassSourceWriter : GeneratorBase
{
    protected override StringBuilder BuildHeader(bool includeImports)
    {
        StringBuilder header = new StringBuilder();
        header.AppendLine(StringTable.qlt(-1170464616));
        header.AppendLine(StringTable.qlt(-1170456871));
        header.AppendLine(StringTable.qlt(-1170460407));
        // The sub-heading and import lines are written only when CollectTypes yields at least one
        // line, but the blank line after them is written whenever includeImports is true.
        if (includeImports)
        {
            GeneratorBase.ImportBlock imports = CollectTypes();
            header.AppendLine(StringTable.qlt(-1170464107));
            if (imports.lines.Any())
            {
                header.AppendLine(StringTable.qlt(-1170463487));
                foreach (string line in imports.lines)
                {
                    header.AppendLine(line);
                }
            }
            header.AppendLine();
        }
        return header;
    }

    protected override StringBuilder BuildClassBody()
    {
        StringBuilder body = new StringBuilder();
        body.AppendLine();
        body.AppendLine(StringTable.qlt(-1170460341));
        // The brace goes in as a format argument instead of sitting in the format string, where a
        // literal brace would need escaping; the closing brace at the end is handled the same way.
        body.AppendLine(string.Format(StringTable.qlt(-1170460255), GetOwner().GetLanguageCode(), '{'));
        // The owner's header appears only when it is non-null and non-empty, with a blank line
        // before and after it.
        if (!string.IsNullOrEmpty(GetOwner().header))
        {
            body.AppendLine();
            body.AppendLine(StringTable.qlt(-1170460187) + GetOwner().header + StringTable.qlt(-1170463275));
            body.AppendLine();
        }
        foreach (string member in BuildMembers())
        {
            body.AppendLine(member);
        }
        body.AppendLine(string.Format(StringTable.qlt(-1170382042), '}'));
        body.AppendLine();
        return body;
    }

    private IEnumerable<string> BuildMembers()
    {
        List<string> members = new List<string>();
        foreach (ImportRequest request in groups)
        {
            // A request produces a member only when ich is null or empty; the others are skipped,
            // and the output follows the order of groups.
            if (!string.IsNullOrEmpty(request.ich))
            {
                continue;
            }

            StringBuilder builder = new StringBuilder();
            builder.AppendLine(StringTable.qlt(-1170463129));
            builder.AppendLine(StringTable.qlt(-1170463108) + request.icc);
            // The two decimal checks are separate, so a request can get neither line, one, or
            // both: one for icg's source type and one for any icd entry's type.
            if (NameHelpers.IsDecimalType(request.icg.GetSourceType()))
            {
                builder.AppendLine(StringTable.qlt(-1170463119));
            }
            if (request.icd.Any(entry => NameHelpers.IsDecimalType(entry.nsu.GetSourceType())))
            {
                builder.AppendLine(StringTable.qlt(-1170462986));
            }
            builder.AppendLine(StringTable.qlt(-1170458245));

            string name = NameHelpers.ToCamelCaseSegment(request.icc, false);
            // Each parameter is the camel-cased nst, a separator, then the unqualified type name
            // of nsu; an empty icd gives an empty parameter string.
            string parameters = string.Join(
                StringTable.qlt(-1170359282),
                request.icd.Select(entry => NameHelpers.ToCamelCaseSegment(entry.nst, false) + StringTable.qlt(-1170361218) + NameHelpers.mkc(entry.nsu, NameStyle.None).GetName()));

            // When ici is set, the line closes without icg's type; otherwise the fully qualified
            // name of icg's source type is inserted before the closing text.
            if (request.ici)
            {
                builder.AppendLine(StringTable.qlt(-1170460224) + name + StringTable.qlt(-1170404657) + parameters + StringTable.qlt(-1170460632));
            }
            else
            {
                builder.AppendLine(StringTable.qlt(-1170460224) + name + StringTable.qlt(-1170404657) + parameters + StringTable.qlt(-1170460615) + NameHelpers.mkc(request.icg.GetSourceType(), NameStyle.FullyQualified).GetName() + StringTable.qlt(-1170460665));
            }
            members.Add(builder.ToString());
        }
        return members;
    }
}
