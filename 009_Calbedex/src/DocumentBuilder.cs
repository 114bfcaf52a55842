/*
 * Assembles a generated text document from a header and footer that subclasses supply, and wraps
 * the result in a FileLocation tagged with the owner's language code. CollectTypes is the helper
 * subclasses can use for body lines: it gathers one descriptor per distinct source type from the
 * properties and groups, reads the camel-case contract tags of each type, and formats one line per
 * tag name not seen before. While doing so it throws InvalidCastException when the base name of a
 * type that yields a new tag is in the reserved set. The owner supplies the prefix, path
 * replacements and key lookups used in each line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal abstract class DocumentBuilder
{
    protected readonly List<ProjectDetails> groups;
    protected readonly List<ItemInfo> properties;
    private readonly TextReplacer owner;

    protected abstract StringBuilder BuildHeader(bool flag);

    protected abstract StringBuilder BuildFooter();

    private readonly HashSet<string> reservedNames = new HashSet<string> { StringTable.Get(1874159453) };

    public DocumentBuilder(TextReplacer owner, List<ProjectDetails> groups, List<ItemInfo> properties)
    {
        this.owner = owner;
        this.groups = groups;
        this.properties = properties;
    }

    public TextReplacer GetOwner()
    {
        return owner;
    }

    /// <summary>
    /// The flag reaches only BuildHeader, and the header text always comes before the footer.
    /// </summary>
    public FileLocation Build(bool flag)
    {
        StringBuilder headerText = BuildHeader(flag);
        StringBuilder footerText = BuildFooter();
        StringBuilder text = new StringBuilder();
        text.Append(headerText);
        text.Append(footerText);
        return new FileLocation(GetOwner().GetLanguageCode(), text.ToString(), string.Empty);
    }

    protected Output CollectTypes()
    {
        Output output = new Output { lines = new List<string>() };
        // This set is shared across all descriptors, so when two types expose the same tag name,
        // only the first type processed gets a line for it.
        HashSet<string> seen = new HashSet<string>();
        foreach (DataTypeDescriptor descriptor in GetDescriptors())
        {
            if (!(descriptor.GetSourceType() == typeof(Identifier2)) && !(descriptor.GetSourceType() == typeof(long)))
            {
                // For pair descriptors, the tags come from the dictionary's value type instead of
                // the dictionary type itself.
                Type type = descriptor.IsPair ? SchemaWriterBase.UnwrapDictionaryValue(descriptor.GetSourceType()) : descriptor.GetSourceType();
                foreach (string name in ContractFactory.CreateContract(type, NameStyle.CamelCase).GetTags().Where(IsAllowedName).ToList())
                {
                    AddLine(seen, name, type, output.lines);
                }
            }
        }
        return output;
    }

    private static bool IsAllowedName(string name)
    {
        return name != StringTable.Get(1874159545) && name != StringTable.Get(1874159533);
    }

    /// <summary>
    /// The name is cut at the first occurrence of a table string, so only the part before it is
    /// compared; if that string is absent, the whole name is compared.
    /// </summary>
    private void ThrowIfReserved(string typeName)
    {
        int index = typeName.IndexOf(StringTable.Get(1874178375));
        string baseName = index != -1 ? typeName.Substring(0, index) : typeName;
        if (reservedNames.Contains(baseName))
        {
            throw new InvalidCastException(StringTable.Get(1874159435) + baseName + StringTable.Get(1874159487));
        }
    }

    private void AddLine(HashSet<string> seen, string name, Type type, List<string> lines)
    {
        if (seen.Contains(name))
        {
            return;
        }
        // The name is marked as seen before the nullish check, so a nullish name is consumed
        // without ever producing a line.
        seen.Add(name);
        if (!ContractFactory.IsNullishWord(name))
        {
            // The check runs once for each new tag name, so a reserved type that yields no new
            // allowed tags never throws.
            ThrowIfReserved(type.Name);
            string path = ContractFactory.GetNamespacePath(type);
            string text = StringTable.Get(1874124105);
            // The check uses the raw namespace path, because the replacements are applied only
            // after it.
            if (!GetOwner().ContainsKeyIn(path))
            {
                text = text + StringTable.Get(1874159287) + GetOwner().GetPrefix() + StringTable.Get(1874119644);
            }
            path = GetOwner().ApplyReplacements(path);
            text = text + path + StringTable.Get(1874119644) + ContractFactory.ToCamelCaseSegment(name, false) + StringTable.Get(1874124105);
            // The braces are passed as format arguments, so the format string itself needs no
            // escaped braces.
            lines.Add(string.Format(StringTable.Get(1874159278), new object[] { '{', name, '}', text }));
        }
    }

    private List<DataTypeDescriptor> GetDescriptors()
    {
        // The first descriptor for each full type name wins, with properties taking precedence
        // over group items and group items over group settings.
        Dictionary<string, DataTypeDescriptor> byName = new Dictionary<string, DataTypeDescriptor>();
        foreach (ItemInfo property in properties)
        {
            if (byName.ContainsKey(property.Source.GetSourceType().FullName))
            {
                continue;
            }
            byName.Add(property.Source.GetSourceType().FullName, property.Source);
        }
        foreach (ProjectDetails group in groups)
        {
            foreach (ItemInfo item in group.Items)
            {
                if (!byName.ContainsKey(item.Source.GetSourceType().FullName))
                {
                    byName.Add(item.Source.GetSourceType().FullName, item.Source);
                }
            }
            // Settings with no source type are skipped, but item source types are not
            // null-checked.
            if (group.Settings.GetSourceType() != null && !byName.ContainsKey(group.Settings.GetSourceType().FullName))
            {
                byName.Add(group.Settings.GetSourceType().FullName, group.Settings);
            }
        }
        return byName.Values.ToList();
    }

    public sealed class Output
    {
        public List<string> lines = new List<string>();
    }
}
