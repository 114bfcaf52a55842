using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

/// <summary>
/// Generator of model definition source text from .NET types
/// </summary>
internal sealed class TypeScriptDefinitionBuilder
{
    #region field
    /// <summary>
    /// Namespace filter
    /// </summary>
    private string namespaceFilter;

    /// <summary>
    /// Prefix of the generated class names
    /// </summary>
    private readonly string classPrefix = string.Empty;

    /// <summary>
    /// Whether the class name prefix is used
    /// </summary>
    private bool usePrefix = true;

    /// <summary>
    /// Whether references to other models are emitted
    /// </summary>
    private bool emitReferences = true;

    /// <summary>
    /// Whether alias definitions are emitted
    /// </summary>
    private bool emitAliases;

    /// <summary>
    /// Suffix used in alias definitions
    /// </summary>
    private string suffix = ResourceStringLoader.LookupString(1372491741);

    /// <summary>
    /// Replacer applied to reference paths
    /// </summary>
    private TokenReplacer nameResolver;
    #endregion

    /// <summary>
    /// Types that need special handling in the generated definitions
    /// </summary>
    private static HashSet<Type> specialTypes = new HashSet<Type>
    {
        typeof(EntityId),
        typeof(System.Nullable<EntityId>)
    };

    #region Properties
    /// <summary>
    /// Namespace filter
    /// </summary>
    public string GetNamespaceFilter()
    {
        return namespaceFilter;
    }

    /// <summary>
    /// Namespace filter
    /// </summary>
    public void SetNamespaceFilter(string value)
    {
        namespaceFilter = value;
    }

    /// <summary>
    /// Whether the class name prefix is used
    /// </summary>
    public bool GetUsePrefix()
    {
        return usePrefix;
    }

    /// <summary>
    /// Whether the class name prefix is used
    /// </summary>
    public void SetUsePrefix(bool value)
    {
        usePrefix = value;
    }

    /// <summary>
    /// Whether references to other models are emitted
    /// </summary>
    public bool GetEmitReferences()
    {
        return emitReferences;
    }

    /// <summary>
    /// Whether references to other models are emitted
    /// </summary>
    public void SetEmitReferences(bool value)
    {
        emitReferences = value;
    }

    /// <summary>
    /// Whether alias definitions are emitted
    /// </summary>
    public bool GetEmitAliases()
    {
        return emitAliases;
    }

    /// <summary>
    /// Whether alias definitions are emitted
    /// </summary>
    public void SetEmitAliases(bool value)
    {
        emitAliases = value;
    }

    /// <summary>
    /// Suffix used in alias definitions
    /// </summary>
    public string GetSuffix()
    {
        return suffix;
    }

    /// <summary>
    /// Suffix used in alias definitions
    /// </summary>
    public void SetSuffix(string value)
    {
        suffix = value;
    }

    /// <summary>
    /// Replacer applied to reference paths
    /// </summary>
    public TokenReplacer GetNameResolver()
    {
        return nameResolver;
    }

    /// <summary>
    /// Replacer applied to reference paths
    /// </summary>
    private void SetNameResolver(TokenReplacer value)
    {
        nameResolver = value;
    }
    #endregion

    /// <summary>
    /// Build the definitions of the given types
    /// </summary>
    public DualListHolder BuildDefinitions(TokenReplacer resolver, List<Type> types, Dictionary<string, string> names)
    {
        // The resolver is stored before any building starts, because BuildClassDefinitions reads
        // it back through GetNameResolver when it writes import paths.
        SetNameResolver(resolver);

        var enums = new Dictionary<string, EnumTypeMapping>();   // Collection of enumeration models
        var classes = new Dictionary<string, ClassDefinition>();  // All type collections
        var enumTypes = from type in types where type.IsEnum select type; // Pull out the enumeration types
        var otherTypes = from type in types where !type.IsEnum select type; // Pull out the types, excluding enumerated types

        // Create all enumeration types first
        foreach (var enumType in enumTypes)
        {
            // Enumerations are registered first so that AddClass finds them already in the
            // dictionary and reuses the same mapping instead of creating a second one.
            AddEnum(enumType, enums);
        }

        // Create all other deep content models for types
        foreach (var otherType in otherTypes)
        {
            AddClass(otherType, classes, enums, names);
        }

        // Class definitions come first in the primary list and enumeration definitions are
        // appended after them, so callers see that order.
        DualListHolder result = BuildClassDefinitions(classes.Values.ToList());
        var enumDefinitions = BuildEnumDefinitions(enums.Values.ToList());
        result.GetPrimaryItems().AddRange(enumDefinitions);
        return result;
    }

    /// <summary>
    /// Add new model object
    /// </summary>
    private ClassDefinition AddClass(Type type, IDictionary<string, ClassDefinition> classes, IDictionary<string, EnumTypeMapping> enums, IDictionary<string, string> names)
    {
        Type current = type;

        // The type may be swapped for another one before any check, so every later check and the
        // cache key use the swapped type, not the one passed in.
        if (SerializationHelpers.IsDictionary(current))
        {
            current = SerializationHelpers.UnwrapDictionaryValue(current);
        }

        // Streams are ignored
        if (current == typeof(Stream))
        {
            return null;
        }

        // If it cannot be obtained, return an empty value directly
        if (current.FullName == null)
        {
            return null;
        }

        // Cached objects cannot be duplicated
        if (classes.ContainsKey(current.FullName))
        {
            return classes[current.FullName];
        }

        if (current.FullName.StartsWith(ResourceStringLoader.LookupString(1372494461)))
        {
            return null;
        }

        // Ignore abstract classes
        if (current.IsAbstract)
        {
            return null;
        }

        // The type may be swapped a second time here. The EntityId check below applies to the
        // result of that swap.
        if (ClrTypeHelper.IsCollectionType(current))
        {
            current = ClrTypeHelper.GetCollectionItemType(current);

            if (classes.ContainsKey(current.FullName))
            {
                return classes[current.FullName];
            }
        }

        if (current == typeof(EntityId))
        {
            return null;
        }

        // get model fields
        FieldDescriptor[] members = EnumerateMembers(current).ToArray();
        // When names repeat, the first member wins. EnumerateMembers yields a type's own members
        // before those of its base types, so a member declared in the derived type takes the place
        // of a base member with the same name.
        Dictionary<string, FieldDescriptor> membersByName = new Dictionary<string, FieldDescriptor>();
        foreach (FieldDescriptor member in members)
        {
            if (!membersByName.ContainsKey(member.FieldName))
                membersByName[member.FieldName] = member;
        }

        // This list starts empty and is filled only after the definition is built, while the
        // member types are walked below.
        var references = new List<ModelKey>();   // referenced models

        var sortedMembers = SortMembers(membersByName.Values);
        ClassDefinition definition = new ClassDefinition(current, sortedMembers.ToArray(), references);
        if (definition.IsSpecial())
        {
            foreach (var relatedType in ClrTypeHelper.GetGenericArgumentsOrNull(current))
            {
                AddClass(relatedType, classes, enums, names);
            }
        }

        // Add the object only once
        if (!classes.ContainsKey(current.FullName))
        {
            classes.Add(current.FullName, definition);
        }

        // deep analysis
        foreach (FieldDescriptor member in members.Where(m => m.FieldType.IsClass || ClrTypeHelper.IsPlainValueType(m.FieldType) || m.IsNullableValue() || ClrTypeHelper.IsCollectionType(m.FieldType)))
        {
            ClassDefinition nested = null;
            if (member.IsNullableValue())
            {
                // nullable generic type
                nested = AddClass(Nullable.GetUnderlyingType(member.FieldType), classes, enums, names);
            }
            else if (member.IsCollection())
            {
                // collection type
                var itemType = ClrTypeHelper.GetCollectionItemType(member.FieldType);
                nested = AddClass(itemType, classes, enums, names);
            }
            else
            {
                // ordinary object
                nested = AddClass(member.FieldType, classes, enums, names);
            }

            // A null result means the member type was filtered out (stream, abstract, EntityId, no
            // full name and so on), so no reference is recorded for it.
            if (nested != null)
            {
                references.Add(new ModelKey(nested));
            }
        }

        // List internal enumeration type
        foreach (FieldDescriptor member in members.Where(m => m.FieldType.IsEnum || m.IsNullableEnum()))
        {
            if (member.IsNullableEnum()) // Nullable enumeration: use the generic argument
            {
                // For a nullable enumeration the first generic argument is the enumeration itself.
                // That argument is what gets registered and referenced.
                var nullableEnum = AddEnum(member.FieldType.GenericTypeArguments[0], enums);
                if (nullableEnum != null)
                {
                    references.Add(new ModelKey(nullableEnum));
                }
            }
            else
            {
                var plainEnum = AddEnum(member.FieldType, enums);
                if (plainEnum != null)
                {
                    references.Add(new ModelKey(plainEnum));
                }
            }
        }

        return definition;
    }

    /// <summary>
    /// Sort object properties:
    /// the id member first, then names ending with id, then by name
    /// </summary>
    private static IOrderedEnumerable<FieldDescriptor> SortMembers(IEnumerable<FieldDescriptor> members)
    {
        // A true key sorts before false when ordering descending. A member whose lowercased name
        // equals the key string comes first, then members whose names end with it, and then all
        // others by the CanonicalizeKey form of the lowercased name, ignoring case. For example, with members
        // key, xkey and b, the order is key, xkey, b.
        return members.OrderByDescending(m => m.FieldName.ToLower() == ResourceStringLoader.LookupString(1372563410))
            .ThenByDescending(m => m.FieldName.ToLower().EndsWith(ResourceStringLoader.LookupString(1372563410)))
            .ThenBy(m => StringUtil.CanonicalizeKey(m.FieldName.ToLower()), StringComparer.InvariantCultureIgnoreCase);
        // Compare case insensitive
    }

    /// <summary>
    /// analysis enumeration type
    /// </summary>
    private static EnumTypeMapping AddEnum(Type type, IDictionary<string, EnumTypeMapping> enums)
    {
        // Enumerations are keyed by full name, so a type that has already been seen returns its
        // existing mapping and is never added twice.
        if (enums.ContainsKey(type.FullName))
        {
            return enums[type.FullName];
        }

        // The public static members of an enumeration are its values. They are converted to int
        // whatever the underlying type; only a value outside the int range throws here.
        var values = type.GetMembers(BindingFlags.Static | BindingFlags.Public).Select(member => new IndexedText(member.Name, Convert.ToInt32(Enum.Parse(type, member.Name)))).ToArray();
        var mapping = new EnumTypeMapping(type, values);
        enums.Add(type.FullName, mapping);
        return mapping;
    }

    /// <summary>
    /// Get the fields and properties of the object
    /// </summary>
    protected IEnumerable<FieldDescriptor> EnumerateMembers(Type type)
    {
        // Field collection
        FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
        for (int i = 0; i < fields.Length; i++)
        {
            FieldInfo field = fields[i];
            object[] memberAttributes = field.GetCustomAttributes(typeof(SerializationHelpers.MemberAttribute), true);
            // The member is skipped when its first member attribute has itr false, or when it is
            // non-serialized, ignored, or an ExtensionDataObject. A member with no member
            // attribute at all gives false here, so it is kept.
            if (memberAttributes.Select(a => !((SerializationHelpers.MemberAttribute)a).itr).FirstOrDefault() || field.GetCustomAttributes(typeof(NonSerializedAttribute), true).Any() || field.FieldType == typeof(ExtensionDataObject) || IsIgnored(field))
                continue;
            // With no JsonProperty attribute, FirstOrDefault returns false, so nulls count as not
            // ignored.
            bool ignoreNull = field.GetCustomAttributes(typeof(JsonPropertyAttribute), true).Select(a => ((JsonPropertyAttribute)a).NullValueHandling == NullValueHandling.Ignore).FirstOrDefault();
            if (memberAttributes.Select(a => ((SerializationHelpers.MemberAttribute)a).itr).FirstOrDefault())
            {
                string label = memberAttributes.Select(a => ((SerializationHelpers.MemberAttribute)a).itp).FirstOrDefault();
                yield return new FieldDescriptor(field.Name, field.FieldType, ignoreNull, label);
            }

            yield return new FieldDescriptor(field.Name, field.FieldType, ignoreNull);
        }

        // Property collection
        PropertyInfo[] properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
        for (int i = 0; i < properties.Length; i++)
        {
            PropertyInfo property = properties[i];
            object[] memberAttributes = property.GetCustomAttributes(typeof(SerializationHelpers.MemberAttribute), true);
            if (memberAttributes.Select(a => !((SerializationHelpers.MemberAttribute)a).itr).FirstOrDefault() || property.GetCustomAttributes(typeof(NonSerializedAttribute), true).Any() || property.PropertyType == typeof(ExtensionDataObject) || IsIgnored(property))
                continue;
            bool ignoreNull = property.GetCustomAttributes(typeof(JsonPropertyAttribute), true).Select(a => ((JsonPropertyAttribute)a).NullValueHandling == NullValueHandling.Ignore).FirstOrDefault();
            if (memberAttributes.Select(a => ((SerializationHelpers.MemberAttribute)a).itr).FirstOrDefault())
            {
                string label = memberAttributes.Select(a => ((SerializationHelpers.MemberAttribute)a).itp).FirstOrDefault();
                yield return new FieldDescriptor(property.Name, property.PropertyType, ignoreNull, label);
            }

            yield return new FieldDescriptor(property.Name, property.PropertyType, ignoreNull);
        }

        // attribute inheritance
        if (type.BaseType != null && type.BaseType.Namespace != null && type.BaseType.Namespace.StartsWith(ResourceStringLoader.LookupString(1372527499)))
        {
            foreach (var member in EnumerateMembers(type.BaseType))
            {
                yield return member;
            }
        }
    }

    /// <summary>
    /// Check whether the member is marked as ignored
    /// </summary>
    private static bool IsIgnored(MemberInfo memberInfo)
    {
        // Only a SwizzleAttribute placed directly on the member is found here, because this
        // overload does not search inherited attributes.
        return memberInfo.GetCustomAttribute(typeof(SwizzleAttribute)) != null;
    }

    /// <summary>
    /// Build the enumeration definitions
    /// </summary>
    private IEnumerable<ServerCredentials> BuildEnumDefinitions(IEnumerable<EnumTypeMapping> enums)
    {
        var definitions = new List<ServerCredentials>();

        foreach (var mapping in enums)
        {
            // A null filter accepts every enumeration. Otherwise the namespace must start with the
            // filter text, compared without regard to case.
            if (this.GetNamespaceFilter() == null || mapping.GetTargetTypeName().StartsWith(this.GetNamespaceFilter(), StringComparison.InvariantCultureIgnoreCase))
            {
                var builder = new StringBuilder();
                builder.AppendLine(string.Format(ResourceStringLoader.LookupString(1372491725), mapping.EnumName(), '{'));
                foreach (var value in mapping.Values)
                {
                    builder.AppendLine(string.Format(ResourceStringLoader.LookupString(1372491691), ClrTypeHelper.ToCamelCaseSegment(value.Text, false), value.Index));
                }
                builder.AppendLine(string.Format(ResourceStringLoader.LookupString(1372573701), '}'));
                definitions.Add(new ServerCredentials(mapping.EnumName(), builder.ToString(), ClrTypeHelper.GetNamespacePath(mapping.GetTargetType())));
            }
        }

        return definitions;
    }

    /// <summary>
    /// Check whether the type or one of its generic arguments needs special handling
    /// </summary>
    private bool RequiresSpecialHandling(Type type)
    {
        // The check also searches generic arguments at any depth, so List<EntityId> or a
        // dictionary holding EntityId? values counts as special as well.
        if (specialTypes.Contains(type))
            return true;
        if (type.GenericTypeArguments.Any(x => this.RequiresSpecialHandling(x)))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Check whether primitive data can be automatically serialized
    /// </summary>
    private bool IsAutoSerializable(Type type)
    {
        // If it is a basic type, it is automatically serialized
        if (ClrTypeHelper.IsLongType(type))
        {
            return true;
        }

        // Like the special check, this searches generic arguments at any depth. One
        // auto-serializable argument is enough to return true.
        if (type.GenericTypeArguments.Any(x => this.IsAutoSerializable(x)))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Build the class and alias definitions
    /// </summary>
    private DualListHolder BuildClassDefinitions(List<ClassDefinition> classes)
    {
        var definitions = new List<ServerCredentials>();
        var secondary = new List<ServerCredentials>();
        string keyword = ResourceStringLoader.LookupString(1372491673);

        foreach (ClassDefinition definition in classes)
        {
            // Enumerations are handled by BuildEnumDefinitions, so one that has reached this list
            // is not written again as a class.
            if (definition.GetTargetType().IsEnum)
                continue;

            if (GetNamespaceFilter() == null || definition.GetTargetTypeName().StartsWith(GetNamespaceFilter(), StringComparison.InvariantCultureIgnoreCase))
            {
                var builder = new StringBuilder();
                bool hasSpecialMembers = definition.emo.Any(m => RequiresSpecialHandling(m.FieldType));
                bool hasSerializableMembers = definition.emo.Any(m => IsAutoSerializable(m.FieldType));
                // A single blank line separates the header lines from the rest, and it is written
                // only when at least one header line was written.
                bool needsBlankLine = hasSpecialMembers | hasSerializableMembers;

                if (hasSpecialMembers)
                {
                    builder.AppendLine(ResourceStringLoader.LookupString(1372493272));
                }
                if (hasSerializableMembers)
                {
                    builder.AppendLine(ResourceStringLoader.LookupString(1372493202));
                }
                if (needsBlankLine)
                {
                    builder.AppendLine();
                }

                // References to other models
                if (GetEmitReferences() && definition.emp.Any())
                {
                    // Imports are removed by model name, so two references that resolve to the
                    // same name produce only one import line. The first of them is the one kept.
                    var seenNames = new HashSet<string>();
                    var imports = new List<string>();
                    foreach (ModelKey reference in definition.emp)
                    {
                        string modelName = reference.GetModelName();
                        if (!seenNames.Contains(modelName))
                        {
                            seenNames.Add(modelName);
                            // A reference to the type itself needs no import and is skipped.
                            if (definition.GetTargetType() != reference.GetSource().GetTargetType())
                            {
                                // When aliases are off, a reference whose model has the same name
                                // as this class is skipped.
                                if (GetEmitAliases() || !definition.GetName().Equals(modelName))
                                {
                                    string path = ClrTypeHelper.GetRelativeNamespacePath(definition.GetTargetType(), reference.GetSource().GetTargetType(), GetNameResolver()) + ResourceStringLoader.LookupString(1372536304) + ClrTypeHelper.ToCamelCaseSegment(modelName, false);
                                    // Paths that match a key of the resolver get an extra prefix
                                    // first. The resolver is applied only after that, to the whole
                                    // path.
                                    if (GetNameResolver().ContainsAnyKey(path))
                                    {
                                        path = ResourceStringLoader.LookupString(1372490879) + path;
                                    }
                                    imports.Add(string.Format(ResourceStringLoader.LookupString(1372491657), '{', modelName, '}', GetNameResolver().Apply(path)));
                                }
                            }
                        }
                    }

                    // Imports are sorted so that the output does not depend on the order in which
                    // members were walked.
                    foreach (string import in imports.OrderBy(i => i))
                    {
                        builder.AppendLine(import);
                    }
                    builder.AppendLine();
                }

                // The prefix goes only into the declared class name. The other definitions and the
                // alias use the name without it.
                string className = (GetUsePrefix() ? classPrefix : string.Empty) + definition.GetName();
                builder.AppendLine(string.Format(ResourceStringLoader.LookupString(1372491628), keyword, className, '{'));
                foreach (FieldDescriptor member in definition.emo)
                {
                    // A single comment block is opened for the member, even when both the
                    // read-only lines and the label lines are written into it.
                    if (member.IsReadOnly() || member.HasLabel())
                    {
                        builder.AppendLine(ResourceStringLoader.LookupString(1372493386));
                        if (member.IsReadOnly())
                        {
                            builder.AppendLine(ResourceStringLoader.LookupString(1372491595));
                            builder.AppendLine(ResourceStringLoader.LookupString(1372491490));
                        }
                        if (member.HasLabel())
                        {
                            builder.AppendLine(ResourceStringLoader.LookupString(1372493386));
                            // When the member is marked as labelled but its label is null, a fixed
                            // fallback text is written instead.
                            builder.AppendLine(ResourceStringLoader.LookupString(1372491429) + (member.GetLabel() ?? ResourceStringLoader.LookupString(1372491422)));
                        }
                        builder.AppendLine(ResourceStringLoader.LookupString(1372490038));
                    }
                    builder.AppendLine(ResourceStringLoader.LookupString(1372476297) + ClrTypeHelper.ToCamelCaseSegment(member.FieldName, true) + ResourceStringLoader.LookupString(1372522377) + ClrTypeHelper.CreateContract(member.FieldType, ReflectionMode.Full).GetName() + (member.IsRequired() ? ResourceStringLoader.LookupString(1372491391) : string.Empty) + ResourceStringLoader.LookupString(1372579188));
                }
                builder.AppendLine(string.Format(ResourceStringLoader.LookupString(1372573701), '}'));
                builder.AppendLine();
                builder.AppendLine(string.Format(ResourceStringLoader.LookupString(1372491372), definition.GetName(), ResourceStringLoader.LookupString(1372491342), '{'));
                builder.AppendLine(string.Format(ResourceStringLoader.LookupString(1372491324), className, '{'));
                builder.AppendLine(string.Format(ResourceStringLoader.LookupString(1372493638), '{'));
                foreach (FieldDescriptor member in definition.emo)
                {
                    builder.AppendLine(ResourceStringLoader.LookupString(1372494198) + ClrTypeHelper.ToCamelCaseSegment(member.FieldName, true) + ResourceStringLoader.LookupString(1372522377) + ClrTypeHelper.GetSchemaTypeName(member.FieldType) + ResourceStringLoader.LookupString(1372572720));
                }
                builder.AppendLine(string.Format(ResourceStringLoader.LookupString(1372493407), '}'));
                builder.AppendLine(string.Format(ResourceStringLoader.LookupString(1372493785), '}'));
                builder.AppendLine(string.Format(ResourceStringLoader.LookupString(1372573701), '}'));
                definitions.Add(new ServerCredentials(definition.GetName(), builder.ToString(), ClrTypeHelper.GetNamespacePath(definition.GetTargetType())));
            }
        }

        // Alias definitions
        if (GetEmitAliases())
        {
            // Alias definitions are added after every class definition and use the same
            // enumeration and namespace filters, so each alias follows a class that was written.
            foreach (ClassDefinition definition in classes)
            {
                if (!definition.GetTargetType().IsEnum)
                {
                    if (GetNamespaceFilter() == null || definition.GetTargetTypeName().StartsWith(GetNamespaceFilter(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        string aliasName = GetAliasName(definition.GetName());
                        var builder = new StringBuilder();
                        builder.AppendLine(string.Format(ResourceStringLoader.LookupString(1372491295), '{', aliasName, '}', GetSuffix(), ClrTypeHelper.ToCamelCaseSegment(aliasName, false)));
                        builder.AppendLine();
                        builder.AppendLine(string.Format(ResourceStringLoader.LookupString(1372488164), keyword, definition.GetName(), aliasName, '{'));
                        builder.AppendLine();
                        builder.AppendLine(string.Format(ResourceStringLoader.LookupString(1372488143), '{'));
                        builder.AppendLine(ResourceStringLoader.LookupString(1372488102));
                        builder.AppendLine(string.Format(ResourceStringLoader.LookupString(1372493785), '}'));
                        builder.AppendLine(string.Format(ResourceStringLoader.LookupString(1372573701), '}'));
                        definitions.Add(new ServerCredentials(definition.GetName(), builder.ToString(), ClrTypeHelper.GetNamespacePath(definition.GetTargetType())));
                    }
                }
            }
        }

        // Nothing in this method adds to the secondary list, so it is always returned empty.
        return new DualListHolder(definitions, secondary);
    }

    /// <summary>
    /// Name of the alias definition of a class
    /// </summary>
    private string GetAliasName(string name)
    {
        // The alias name is the class name with a fixed prefix, and it carries no class prefix
        // even when usePrefix is set.
        return ResourceStringLoader.LookupString(1372488085) + name;
    }
}
