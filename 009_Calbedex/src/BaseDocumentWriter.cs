/*
 * Builds the text blocks that a DocumentBuilder places around its body: a header of fixed lines,
 * optionally followed by the error lines that CollectTypes reports, and a footer. The footer opens
 * a block formatted with the owner's language code and adds the owner's header when one is set. It
 * then writes one declaration block for each group that has no Owner, and closes the block. The
 * wording of each group block depends on whether its settings or any of its items have a decimal
 * source type, and on whether the group is locked.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal sealed class BaseDocumentWriter : DocumentBuilder
{
    /// <summary>
    /// An empty ItemInfo list goes to the base, so this writer receives no items through the
    /// constructor, only the owner and the groups.
    /// </summary>
    public BaseDocumentWriter(TextReplacer owner, List<ProjectDetails> groups) : base(owner, groups, new List<ItemInfo>())
    {
    }

    protected override StringBuilder BuildHeader(bool checkForGeneralErrors)
    {
        StringBuilder rows = new();
        rows.AppendLine(StringTable.kjf(1874159208));
        rows.AppendLine(StringTable.kjf(1874163753));
        rows.AppendLine(StringTable.kjf(1874163705));

        // The label line is written whenever the check runs, but the second line and the error
        // lines follow only when CollectTypes returned at least one line.
        if (checkForGeneralErrors)
        {
            Output errors = CollectTypes();
            rows.AppendLine(StringTable.kjf(1874158693));

            if (errors.lines.Any())
            {
                rows.AppendLine(StringTable.kjf(1874158577));
                foreach (string err in errors.lines)
                {
                    rows.AppendLine(err);
                }
            }

            rows.AppendLine();
        }
        return rows;
    }

    protected override StringBuilder BuildFooter()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine();
        sb.AppendLine(StringTable.kjf(1874163643));
        // The brace is passed as a format argument because a literal '{' in a composite format
        // string would have to be escaped; the closing '}' is added the same way below.
        sb.AppendLine(string.Format(StringTable.kjf(1874163537), GetOwner().GetLanguageCode(), '{'));
        if (!string.IsNullOrEmpty(GetOwner().header))
        {
            sb.AppendLine();
            sb.AppendLine(StringTable.kjf(1874163477) + GetOwner().header + StringTable.kjf(1874158373));
            sb.AppendLine();
        }
        var rowsToAdd = GetRowsToAdd();
        foreach (string row in rowsToAdd)
        {
            sb.AppendLine(row);
        }
        sb.AppendLine(string.Format(StringTable.kjf(1874077142), '}'));
        sb.AppendLine();
        return sb;
    }

    private IEnumerable<string> GetRowsToAdd()
    {
        var rows = new List<string>();
        foreach (ProjectDetails group in groups)
        {
            // Groups with a non-empty Owner are skipped, so only ownerless groups get a block.
            if (!string.IsNullOrEmpty(group.Owner))
                continue;
            var sb = new StringBuilder();
            sb.AppendLine(StringTable.kjf(1874157719));
            sb.AppendLine(StringTable.kjf(1874157708) + group.Name);
            if (ContractFactory.IsDecimalType(group.Settings.GetSourceType()))
            {
                sb.AppendLine(StringTable.kjf(1874157697));
            }
            if (group.Items.Any(item => ContractFactory.IsDecimalType(item.Source.GetSourceType())))
            {
                sb.AppendLine(StringTable.kjf(1874157574));
            }
            sb.AppendLine(StringTable.kjf(1874165643));

            string name = ContractFactory.ToCamelCaseSegment(group.Name, false);
            // Each item becomes its camel-cased label, a separator and the name of its member
            // contract; a group with no items yields an empty string here.
            var restString = string.Join(StringTable.kjf(1874131710), group.Items
                .Select(item => ContractFactory.ToCamelCaseSegment(item.Label, false) + StringTable.kjf(1874129550) + ContractFactory.CreateMemberContract(item.Source, NameStyle.None).GetName()));
            if (group.IsLocked)
                sb.AppendLine(StringTable.kjf(1874163504) + name + StringTable.kjf(1874086975) + restString + StringTable.kjf(1874163416));
            else
                sb.AppendLine(StringTable.kjf(1874163504) + name + StringTable.kjf(1874086975) + restString + StringTable.kjf(1874163401) + ContractFactory.CreateContract(group.Settings.GetSourceType(), NameStyle.Full).GetName() + StringTable.kjf(1874163447));
            // The block already ends with a newline from AppendLine, and BuildFooter appends it
            // with another, so each group block is followed by a blank line.
            rows.Add(sb.ToString());
        }
        return rows;
    }
}
