/*
 * Fills the header and body text for ProxyGeneratorBase from resolved string pieces, the context's
 * class name and summary, and one text block per member record. The header is three fixed lines
 * plus an optional imports section. The body wraps the member blocks between an opening line
 * carrying the class name and a closing line. Each member block combines the record's title,
 * descriptions of its selectable items, notes for long integer types, and a signature line. The
 * signature's parameter and return types come from ApiTypeMapper converters.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal sealed class ReportBuilder : ProxyGeneratorBase
{
    protected override StringBuilder BuildHeader(bool includeImports)
    {
        StringBuilder builder = new StringBuilder();
        builder.AppendLine(StringResolver.ResolveString(-1736961184));
        builder.AppendLine(StringResolver.ResolveString(-1736964831));
        builder.AppendLine(StringResolver.ResolveString(-1736964847));
        if (includeImports)
        {
            var importSet = CollectImports();
            builder.AppendLine(StringResolver.ResolveString(-1736961693));
            // The heading line is written whenever imports are requested. The second line and the
            // imports themselves appear only when the set has any, and a blank line ends the
            // section.
            if (importSet.Imports.Any())
            {
                builder.AppendLine(StringResolver.ResolveString(-1736961879));
                foreach (string import in importSet.Imports)
                {
                    builder.AppendLine(import);
                }
            }
            builder.AppendLine();
        }
        return builder;
    }

    protected override StringBuilder BuildBody()
    {
        StringBuilder builder = new StringBuilder();
        builder.AppendLine();
        builder.AppendLine(StringResolver.ResolveString(-1736964777));
        // The brace goes in as a format argument, so the format string needs no escaped literal
        // brace; the closing line further down does the same with '}'.
        builder.AppendLine(string.Format(StringResolver.ResolveString(-1736964983), GetContext().GetClassName(), '{'));
        if (!string.IsNullOrEmpty(GetContext().Summary))
        {
            builder.AppendLine();
            builder.AppendLine(StringResolver.ResolveString(-1736964915) + GetContext().Summary + StringResolver.ResolveString(-1736961923));
            builder.AppendLine();
        }

        foreach (string member in BuildMembers())
        {
            // Each member's text already ends with a newline, so AppendLine leaves a blank line
            // after every member.
            builder.AppendLine(member);
        }

        builder.AppendLine(string.Format(StringResolver.ResolveString(-1736915230), '}'));
        builder.AppendLine();
        return builder;
    }

    private IEnumerable<string> BuildMembers()
    {
        List<string> members = new List<string>();
        foreach (ExportOptionsRecord record in Members)
        {
            // Records with an ExternalName produce no text here.
            if (!string.IsNullOrEmpty(record.ExternalName))
            {
                continue;
            }

            StringBuilder text = new StringBuilder();
            text.AppendLine(StringResolver.ResolveString(-1736958541));
            text.AppendLine(StringResolver.ResolveString(-1736958586) + record.Title);

            if (record.Items.Any(item => item.IsSelectable))
            {
                // Only selectable items are described, while the parameter list below takes every
                // item. With no selectable item, the description line is left out.
                IEnumerable<string> descriptions = record.Items
                    .Where(item => item.IsSelectable)
                    .Select(item => ApiTypeMapper.ToJsonPropertyName(item.Name, false) + StringResolver.ResolveString(-1736957388) + ItemDescriber.Describe(item));
                text.AppendLine(StringResolver.ResolveString(-1736965078) + string.Join(StringResolver.ResolveString(-1736837719), descriptions));
            }

            // One note line is added when the record's own settings type is a long integer type,
            // and another when any item's definition type is.
            if (ApiTypeMapper.IsLongIntegerType(record.Settings.GetClrType()))
            {
                text.AppendLine(StringResolver.ResolveString(-1736958567));
            }

            if (record.Items.Any(item => ApiTypeMapper.IsLongIntegerType(item.Definition.GetClrType())))
            {
                text.AppendLine(StringResolver.ResolveString(-1736958692));
            }

            text.AppendLine(StringResolver.ResolveString(-1736958841));
            // The same separator string joins both the descriptions and the parameters. A record
            // with no items gets an empty parameter list.
            string methodName = ApiTypeMapper.ToJsonPropertyName(record.Title, false);
            string parameters = string.Join(StringResolver.ResolveString(-1736837719), record.Items.Select(item =>
                ApiTypeMapper.ToJsonPropertyName(item.Name, false) + StringResolver.ResolveString(-1736861986) + ApiTypeMapper.CreateConverter(item.Definition, FormatKind.Default).ToCode()));

            // With IncludeHidden, the signature line closes without a return type. Otherwise, a
            // ReturnType converter for the settings type is placed between two fixed pieces.
            if (record.IncludeHidden)
            {
                text.AppendLine(StringResolver.ResolveString(-1736965065) + methodName + StringResolver.ResolveString(-1736847158) + parameters + StringResolver.ResolveString(-1736965089));
            }
            else
            {
                text.AppendLine(StringResolver.ResolveString(-1736965065) + methodName + StringResolver.ResolveString(-1736847158) + parameters + StringResolver.ResolveString(-1736965010)
                    + ApiTypeMapper.CreateConverter(record.Settings.GetClrType(), FormatKind.ReturnType).ToCode() + StringResolver.ResolveString(-1736965000));
            }

            members.Add(text.ToString());
        }
        return members;
    }
}
