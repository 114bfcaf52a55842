/*
 * Generates proxy source text from operation entries and binding types. Generate puts the
 * declarations and the footer that subclasses build into one string and wraps it in an
 * ExportTarget together with the linker's pending text. CollectTypes, offered to subclasses, walks
 * the distinct declared types of handlers, binding members and binding owners. It emits one
 * formatted line for each new name that is not already known, and rejects reserved type names
 * along the way. The TermLinker returned by GetConfig decides namespace prefixes and rewrites the
 * namespaces in those lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal abstract class ProxyGeneratorBase
{
    protected readonly List<ProjectSettings> bindingTypes;
    protected readonly List<OperationContext> entries;
    private readonly TermLinker linker;
    /// <summary>
    /// A type name whose base, the part before a resolved marker, is in this set makes
    /// EnsureNotReserved throw InvalidCastException.
    /// </summary>
    private readonly HashSet<string> reservedNames = new HashSet<string>() { StringResolver.Resolve(539503052) };

    protected abstract StringBuilder BuildDeclarations(bool includeAll);

    protected abstract StringBuilder BuildFooter();

    public ProxyGeneratorBase(TermLinker linker, List<ProjectSettings> bindingTypes, List<OperationContext> entries)
    {
        this.linker = linker;
        this.bindingTypes = bindingTypes;
        this.entries = entries;
    }

    public TermLinker GetConfig()
    {
        return linker;
    }

    public ExportTarget Generate(bool includeAll)
    {
        // Declarations come first and the footer follows; the third ExportTarget argument is
        // always an empty string here.
        StringBuilder declarations = BuildDeclarations(includeAll);
        StringBuilder footer = BuildFooter();
        StringBuilder builder = new StringBuilder();
        builder.Append(declarations);
        builder.Append(footer);
        return new ExportTarget(GetConfig().GetPendingText(), builder.ToString(), string.Empty);
    }

    /// <summary>
    /// Gathers one declaration line per distinct name across all handler, member and owner types,
    /// skipping EntityId.
    /// </summary>
    protected NameCollector CollectTypes()
    {
        NameCollector collector = new NameCollector();
        collector.Names = new List<string>();
        Type type;
        // The seen set spans the whole call, so a name produced by two different types gets only a
        // line from the first of those types.
        HashSet<string> seen = new HashSet<string>();
        foreach (DataTypeDescriptor descriptor in GetDataTypes())
        {
            // EntityId is skipped by exact type equality only.
            if (!(descriptor.GetDeclaredType() == typeof(EntityId)))
            {
                // For generic descriptors the element type is described instead of the declared
                // type itself.
                type = descriptor.IsGeneric ? NameFormatter.GetElementType(descriptor.GetDeclaredType()) : descriptor.GetDeclaredType();
                foreach (string name in NameSanitizer.Describe(type, FormatKind.Qualified).GetNames())
                {
                    AddName(seen, name, type, collector.Names);
                }
            }
        }
        return collector;
    }

    private void EnsureNotReserved(string typeName)
    {
        // Everything from the first marker onward is cut off before the lookup; a name without a
        // marker is checked whole.
        int index = typeName.IndexOf(StringResolver.Resolve(539555640));
        string baseName = index != -1 ? typeName.Substring(0, index) : typeName;
        if (reservedNames.Contains(baseName))
        {
            throw new InvalidCastException(StringResolver.Resolve(539502906) + baseName + StringResolver.Resolve(539502894));
        }
    }

    private void AddName(HashSet<string> seen, string name, Type type, List<string> names)
    {
        // A name already seen returns at once without the reserved check, so each name is checked
        // at most once.
        if (seen.Contains(name))
        {
            return;
        }
        seen.Add(name);
        // Known names are still marked as seen, but they add no line.
        if (!NameSanitizer.IsKnown(name))
        {
            EnsureNotReserved(type.Name);
            string typeNamespace = NameSanitizer.GetNamespace(type);
            string line = StringResolver.Resolve(539601849);
            // The open tag and a separator are prepended only when the linker has no link for the
            // namespace; after that, ApplyLinks rewrites the namespace.
            if (!GetConfig().HasLinkIn(typeNamespace))
            {
                line = line + StringResolver.Resolve(539502822) + GetConfig().GetOpenTag() + StringResolver.Resolve(539594735);
            }
            typeNamespace = GetConfig().ApplyLinks(typeNamespace);
            line = line + typeNamespace + StringResolver.Resolve(539594735) + NameSanitizer.Sanitize(name, false) + StringResolver.Resolve(539601849);
            names.Add(string.Format(StringResolver.Resolve(539502813), new object[] { '{', name, '}', line }));
        }
    }

    private List<DataTypeDescriptor> GetDataTypes()
    {
        // Keyed by full type name so that each type appears once; the first descriptor wins, so
        // entry handlers take precedence over binding members and owners.
        Dictionary<string, DataTypeDescriptor> types = new Dictionary<string, DataTypeDescriptor>();
        foreach (OperationContext entry in entries)
        {
            if (types.ContainsKey(entry.Handler.GetDeclaredType().FullName))
            {
                continue;
            }
            types.Add(entry.Handler.GetDeclaredType().FullName, entry.Handler);
        }
        foreach (ProjectSettings binding in bindingTypes)
        {
            foreach (OperationContext member in binding.Members)
            {
                if (!types.ContainsKey(member.Handler.GetDeclaredType().FullName))
                {
                    types.Add(member.Handler.GetDeclaredType().FullName, member.Handler);
                }
            }
            // Owners with no declared type are skipped.
            if (binding.Owner.GetDeclaredType() != null && !types.ContainsKey(binding.Owner.GetDeclaredType().FullName))
            {
                types.Add(binding.Owner.GetDeclaredType().FullName, binding.Owner);
            }
        }
        return types.Values.ToList();
    }

    /// <summary>
    /// Holds the result lines; CollectTypes replaces the initial list with a fresh one.
    /// </summary>
    public sealed class NameCollector
    {
        public List<string> Names = new List<string>();
    }
}
