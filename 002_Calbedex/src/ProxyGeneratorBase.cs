/*
 * Abstract base for generators that keep a list of member nodes and a list of known types and turn
 * them into one result. Generate calls the subclass's BuildHeader, then BuildBody, and joins the
 * two texts in that order into an `fx` that also carries the context's pending text.
 * CollectImports gathers every label type from the known types and from the members' parameters
 * and return settings. It maps each type to JavaScript tags and adds one import line for each tag
 * not seen before. A type whose name is in the reserved set makes the import step throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal abstract class ProxyGeneratorBase
{
    protected readonly List<ExportOptionsRecord> Members;
    protected readonly List<ReportItem> Entries;
    private readonly ExportOptions3 exportOptions;
    /// <summary>
    /// Names that EnsureSupportedTypeName rejects by throwing InvalidCastException.
    /// </summary>
    private readonly HashSet<string> reservedTypeNames = new HashSet<string> { StringResolver.ResolveString(-1736960823) };

    protected abstract StringBuilder BuildHeader(bool typedSerializes);

    protected abstract StringBuilder BuildBody();

    public ProxyGeneratorBase(ExportOptions3 options, List<ExportOptionsRecord> nodes, List<ReportItem> knownTypes)
    {
        exportOptions = options;
        Members = nodes;
        Entries = knownTypes;
    }

    public ExportOptions3 GetContext()
    {
        return exportOptions;
    }

    /// <summary>
    /// Header first, then body. The result text always has the header output in front of the body
    /// output.
    /// </summary>
    public fx Generate(bool typedSerializes) {
        StringBuilder typeReferences = BuildHeader(typedSerializes);
        StringBuilder code = BuildBody();
        StringBuilder result = new StringBuilder();
        result.Append(typeReferences);
        result.Append(code);
        return new fx(GetContext().GetPendingText(), result.ToString(), string.Empty);
    }

    protected ProxyGeneratorBase.ImportSet CollectImports()
    {
        var typeReferenceBuilder = new ProxyGeneratorBase.ImportSet();
        var addedTyped = new HashSet<string>();
        foreach (var knownType in CollectLabels())
        {
            // EntityId types are skipped and produce no imports.
            if (knownType.GetDeclaredType() == typeof(EntityId)) continue;
            // For kel types the type passed to the mapper comes from GetElementType.
            Type type = knownType.kel ? ItemDescriber.GetElementType(knownType.GetDeclaredType())
                : knownType.GetDeclaredType();
            var knownTypeReference = ApiTypeMapper.CreateConverter(type, FormatKind.Javascript);
            // addedTyped is shared across all labels. A tag produced by two types is imported
            // once, using the namespace of the first type that produced it.
            foreach (var reference in knownTypeReference.GetTags())
            {
                AddImport(addedTyped, reference, type, typeReferenceBuilder.Imports);
            }
        }
        return typeReferenceBuilder;
    }

    private void EnsureSupportedTypeName(string typeName)
    {
        // Only the part of the name before the first occurrence of the resolved marker is checked.
        // If the marker is absent, the whole name is checked.
        int typeArgumentIndex = typeName.IndexOf(StringResolver.ResolveString(-1736914178));
        string typeReferenceName = typeArgumentIndex != -1 ? typeName.Substring(0, typeArgumentIndex)
            : typeName;
        if (reservedTypeNames.Contains(typeReferenceName))
        {
            throw new InvalidCastException(StringResolver.ResolveString(-1736960805) + typeReferenceName + StringResolver.ResolveString(-1736960977));
        }
    }

    private void AddImport(HashSet<string> addedTypes, string typeReference, Type type,
        List<string> tsMembers)
    {
        if (addedTypes.Contains(typeReference)) return;

        addedTypes.Add(typeReference);
        // Reserved words are still recorded as seen, so they are skipped on repeat, but they never
        // produce an import line.
        if (!ApiTypeMapper.IsReservedWord(typeReference))
        {
            EnsureSupportedTypeName(type.Name);
            string nameSpace = ApiTypeMapper.GetNamespacePath(type);
            string arrayPrefix = StringResolver.ResolveString(-1736861782);
            // Namespaces that fail the context check get a prefix built from GetOpenTag in front of them.
            if (!GetContext().HasLinkIn(nameSpace))
            {
                arrayPrefix = arrayPrefix + StringResolver.ResolveString(-1736961049) + GetContext().GetOpenTag() + StringResolver.ResolveString(-1736854532);
            }
            nameSpace = GetContext().ApplyLinks(nameSpace);
            arrayPrefix = arrayPrefix + nameSpace + StringResolver.ResolveString(-1736854532) + ApiTypeMapper.ToJsonPropertyName(typeReference, false) +
                StringResolver.ResolveString(-1736861782);
            // The braces are passed as format arguments rather than written into the format
            // string, so they need no escaping.
            tsMembers.Add(string.Format(StringResolver.ResolveString(-1736961032), '{', typeReference, '}', arrayPrefix));
        }
    }

    private List<LabelInfo> CollectLabels()
    {
        // Keyed by full type name, so the first label seen for a type wins. Known types are read
        // first, then each member's parameters, then its return settings.
        var knownTypes = new Dictionary<string, LabelInfo>();
        foreach (var knownType in Entries)
        {
            if (knownTypes.ContainsKey(knownType.jnw.GetDeclaredType().FullName)) continue;

            knownTypes.Add(knownType.jnw.GetDeclaredType().FullName, knownType.jnw);
        }
        foreach (var node in Members)
        {
            foreach (var parameter in node.dir)
            {
                if (knownTypes.ContainsKey(parameter.jnw.GetDeclaredType().FullName)) continue;
                knownTypes.Add(parameter.jnw.GetDeclaredType().FullName, parameter.jnw);
            }

            // A return type is added only when the settings have a declared type.
            if (node.Settings.GetDeclaredType() != null
                && !knownTypes.ContainsKey(node.Settings.GetDeclaredType().FullName))
            {
                knownTypes.Add(node.Settings.GetDeclaredType().FullName, node.Settings);
            }
        }
        return knownTypes.Values.ToList();
    }

    public sealed class ImportSet
    {
        public List<string> Imports = new List<string>();
    }
}
