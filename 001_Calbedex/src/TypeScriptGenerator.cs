/*
 * Turns a list of reflected .NET types into generated text modules, one per collected class and
 * one per collected enum. Generate sorts the input into enums and other types and registers each
 * in a dictionary keyed by full type name. AddClassToBeDone also follows each class's known types
 * and member types recursively, so reachable types are collected too, and records each dependency
 * as a TypeReference that later becomes an import line. Rendering reads the settings held in
 * fields, so setters must be called before Generate; the TermLinker is stored by Generate itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

internal sealed class TypeScriptGenerator
{
    /// <summary>
    /// When non-null, only enums and classes whose source type name starts with this text (ignoring
    /// case) are rendered. Collection is not filtered by it. It is read and written through
    /// GetNamespacePrefix and SetNamespacePrefix.
    /// </summary>
    private string _enumPrefixFilter;
    /// <summary>
    /// Read through GetEmitAliasTypes. When true, an extra alias module is emitted per class, and
    /// imports are written even for a reference whose name equals the class name.
    /// </summary>
    private bool _isUsedAsModuleName;
    /// <summary>
    /// Replaced at the start of every Generate call. Import paths and link handling read it, so the
    /// rendering methods depend on Generate having set it first.
    /// </summary>
    private TermLinker _options;

    /// <summary>
    /// Prepended to the declared type name only when GetUseNamePrefix returns true.
    /// </summary>
    private readonly string _namespaceName = string.Empty;
    private bool _generateIFCClassNamesAsProperties = true;
    /// <summary>
    /// Read through GetEmitInheritance. When true, import lines are written for classes that have
    /// references.
    /// </summary>
    private bool _generateIFCClassPropertyDataRefNames = true;
    /// <summary>
    /// Written into every alias module. It starts as a resolved string and can be replaced with
    /// SetUnknownType.
    /// </summary>
    private string _unknownType = StringResolver.Resolve(539501799);
    /// <summary>
    /// IsFilteredType checks this set against a property type and all of its generic arguments. A
    /// match causes an extra header line in that class's module.
    /// </summary>
    private static HashSet<Type> TypesToBeFiltered = new HashSet<Type>
    {
        typeof(LongKey),
        typeof(LongKey?)
    };

    /// <summary>
    /// Returns the prefix filter held in _enumPrefixFilter. Null means every collected type is
    /// rendered.
    /// </summary>
    public string GetNamespacePrefix()
    {
        return _enumPrefixFilter;
    }

    public void SetNamespacePrefix(string enumPrefixFilter)
    {
        _enumPrefixFilter = enumPrefixFilter;
    }

    public bool GetUseNamePrefix()
    {
        return _generateIFCClassNamesAsProperties;
    }

    public void SetUseNamePrefix(bool generateIFCClassNamesAsProperties)
    {
        _generateIFCClassNamesAsProperties = generateIFCClassNamesAsProperties;
    }

    public bool GetEmitInheritance()
    {
        return _generateIFCClassPropertyDataRefNames;
    }

    public void SetEmitInheritance(bool generateIFCClassPropertyDataRefNames)
    {
        _generateIFCClassPropertyDataRefNames = generateIFCClassPropertyDataRefNames;
    }

    public bool GetEmitAliasTypes()
    {
        return _isUsedAsModuleName;
    }

    public void SetEmitAliasTypes(bool isUsedAsModuleName)
    {
        _isUsedAsModuleName = isUsedAsModuleName;
    }

    public string GetUnknownType()
    {
        return _unknownType;
    }

    public void SetUnknownType(string unknownType)
    {
        _unknownType = unknownType;
    }

    public TermLinker GetOptions()
    {
        return _options;
    }

    /// <summary>
    /// Private, so options can only change through Generate.
    /// </summary>
    private void SetOptions(TermLinker options)
    {
        _options = options;
    }

    /// <summary>
    /// Enums are registered before classes, so a class member of an already-listed enum type gets
    /// the existing descriptor instead of a new one. Duplicate input types collapse because both
    /// dictionaries are keyed by FullName. Classes are rendered first, and the enum modules are
    /// then appended to the result's enum target list.
    /// </summary>
    public GenerationResult Generate(TermLinker options, List<Type> types, Dictionary<string, string> typeNameDataRefGetterToTypeSuffix)
    {
        SetOptions(options);

        Dictionary<string, EnumDescriptor> enumsToBeDone = new Dictionary<string, EnumDescriptor>();
        Dictionary<string, TypeDefinition> classesToBeDone = new Dictionary<string, TypeDefinition>();
        IEnumerable<Type> enumerationTypesEnumerable = types.Where(x => x.IsEnum);
        IEnumerable<Type> nonEnumerationTypesEnumerable = types.Where(x => !x.IsEnum);
        foreach (Type type in enumerationTypesEnumerable)
        {
            AddEnumerationToBeDone(type, enumsToBeDone);
        }
        foreach (Type type in nonEnumerationTypesEnumerable)
        {
            AddClassToBeDone(type, classesToBeDone, enumsToBeDone, typeNameDataRefGetterToTypeSuffix);
        }

        GenerationResult result = GenerateClassesModuleFile(classesToBeDone.Values.ToList());
        IEnumerable<ExportTarget> enumerationModules = GenerateEnumerationsModuleFile(enumsToBeDone.Values.ToList());
        result.GetEnumTargets().AddRange(enumerationModules);
        return result;
    }

    /// <summary>
    /// Returns the TypeDefinition for a type, building and registering it on first sight. Returns
    /// null for skipped types: Stream, types without a FullName, names starting with a resolved
    /// prefix, abstract types and LongKey. For example, a List&lt;Foo&gt; member resolves to the
    /// entry for Foo.
    /// </summary>
    private TypeDefinition AddClassToBeDone(Type type, IDictionary<string, TypeDefinition> ifcTypesToBeDone, IDictionary<string, EnumDescriptor> enumsToBeDone, IDictionary<string, string> typeNameDataRefGetterToTypeSuffix)
    {
        Type realType = type;

        // Wrapped types are unwrapped before any check, so every lookup and key uses the inner
        // type.
        if (NameFormatter.HasWrapper(realType))
        {
            realType = NameFormatter.Unwrap(realType);
        }

        if (realType == typeof(Stream))
            return null;

        // Type.FullName is null for generic parameters and for generic types built over them, and
        // such types are skipped.
        if (realType.FullName == null)
            return null;

        // This early return stops a type from being built twice and ends recursion on types that
        // are already registered.
        if (ifcTypesToBeDone.ContainsKey(realType.FullName))
        {
            return ifcTypesToBeDone[realType.FullName];
        }

        if (realType.FullName.StartsWith(StringResolver.Resolve(539497943)))
            return null;

        if (realType.IsAbstract)
            return null;

        // A collection stands for its element type, so a second lookup checks whether the element
        // type is already registered.
        if (NameSanitizer.IsCollectionType(realType))
        {
            realType = NameSanitizer.GetElementType(realType);

            if (ifcTypesToBeDone.ContainsKey(realType.FullName))
            {
                return ifcTypesToBeDone[realType.FullName];
            }
        }

        if (realType == typeof(LongKey))
            return null;

        PropertyDescriptor[] ifcMembers = EnumerateMembers(realType).ToArray();
        // Only the first descriptor for each name is kept. Fields come before properties, and own
        // members before base members. When a member's TypeScriptAttribute has Include set to
        // true, the aliased descriptor is yielded first and wins over the plain one with the same
        // name.
        Dictionary<string, PropertyDescriptor> mapById = new Dictionary<string, PropertyDescriptor>();
        foreach (PropertyDescriptor ifcMember in ifcMembers)
        {
            if (!mapById.ContainsKey(ifcMember.Name))
            {
                mapById[ifcMember.Name] = ifcMember;
            }
        }

        // This list is handed to the TypeDefinition and then filled by the dependency loops below.
        List<TypeReference> ifcReferencedModules = new List<TypeReference>();
        IOrderedEnumerable<PropertyDescriptor> orderedIFCMembers = OrderIFCMembers(mapById.Values);
        TypeDefinition ifcClass = new TypeDefinition(realType, orderedIFCMembers.ToArray(), ifcReferencedModules);

        // Known types are processed before this class is registered. A recursive call may
        // therefore register realType first, which is why the add below checks ContainsKey.
        if (ifcClass.HasKnownTypes())
        {
            foreach (Type t in NameSanitizer.GetKnownTypes(realType))
            {
                AddClassToBeDone(t, ifcTypesToBeDone, enumsToBeDone, typeNameDataRefGetterToTypeSuffix);
            }
        }

        if (!ifcTypesToBeDone.ContainsKey(realType.FullName))
        {
            ifcTypesToBeDone.Add(realType.FullName, ifcClass);
        }

        // The class is already registered at this point. A member whose type is the class itself
        // hits the lookup at the top and returns the existing entry instead of recursing again.
        // The member filter covers class types, complex types, nullable value types and
        // collections.
        foreach (PropertyDescriptor ifcMember in ifcMembers.Where(x => x.Type.IsClass || NameSanitizer.IsComplexType(x.Type) || x.IsNullableValueType() || NameSanitizer.IsCollectionType(x.Type)))
        {
            TypeDefinition dependentIFCClass = null;

            // For Nullable<T> the underlying T is collected, and for a list its element type is
            // collected.
            if (ifcMember.IsNullableValueType())
            {
                dependentIFCClass = AddClassToBeDone(Nullable.GetUnderlyingType(ifcMember.Type), ifcTypesToBeDone, enumsToBeDone, typeNameDataRefGetterToTypeSuffix);
            }
            else if (ifcMember.IsList())
            {
                Type listType = NameSanitizer.GetElementType(ifcMember.Type);

                dependentIFCClass = AddClassToBeDone(listType, ifcTypesToBeDone, enumsToBeDone, typeNameDataRefGetterToTypeSuffix);
            }
            else
            {
                dependentIFCClass = AddClassToBeDone(ifcMember.Type, ifcTypesToBeDone, enumsToBeDone, typeNameDataRefGetterToTypeSuffix);
            }

            // A null result means the dependency was skipped, so no reference is recorded for it.
            if (dependentIFCClass != null)
            {
                ifcReferencedModules.Add(new TypeReference(dependentIFCClass));
            }
        }

        foreach (PropertyDescriptor ifcMember in ifcMembers.Where(x => x.Type.IsEnum || x.IsNullableEnum()))
        {
            if (ifcMember.IsNullableEnum())
            {
                // For a nullable enum, GenericTypeArguments[0] is the enum type inside
                // Nullable<T>.
                EnumDescriptor dependentEnumeration = AddEnumerationToBeDone(ifcMember.Type.GenericTypeArguments[0], enumsToBeDone);

                if (dependentEnumeration != null)
                {
                    ifcReferencedModules.Add(new TypeReference(dependentEnumeration));
                }
            }
            else
            {
                EnumDescriptor dependentEnumeration = AddEnumerationToBeDone(ifcMember.Type, enumsToBeDone);

                if (dependentEnumeration != null)
                {
                    ifcReferencedModules.Add(new TypeReference(dependentEnumeration));
                }
            }
        }

        return ifcClass;
    }

    /// <summary>
    /// Sorts members in three tiers using one resolved string S, compared in lower case. A name
    /// equal to S comes first, then names ending in S, then all others by their canonicalized
    /// lowercase name. For example, with S as "id", "Id" precedes "ParentId", which precedes
    /// "Name".
    /// </summary>
    private static IOrderedEnumerable<PropertyDescriptor> OrderIFCMembers(IEnumerable<PropertyDescriptor> ifcMembers)
    {
        return ifcMembers.OrderByDescending(x => x.Name.ToLower() == StringResolver.Resolve(539620035))
            .ThenByDescending(x => x.Name.ToLower().EndsWith(StringResolver.Resolve(539620035)))
            .ThenBy(x => StringHelpers.Canonicalize(x.Name.ToLower()), StringComparer.InvariantCultureIgnoreCase);
    }

    /// <summary>
    /// Returns the existing descriptor when the enum's FullName is already registered. Otherwise it
    /// builds a new descriptor, registers it and returns it.
    /// </summary>
    private static EnumDescriptor AddEnumerationToBeDone(Type type, IDictionary<string, EnumDescriptor> enumsToBeDone)
    {
        if (enumsToBeDone.ContainsKey(type.FullName))
        {
            return enumsToBeDone[type.FullName];
        }

        // Public static members of an enum type are its named values. Each value is converted to
        // int whatever the underlying type; a value outside int range throws OverflowException.
        EnumValue[] enumValues = type.GetMembers(BindingFlags.Static | BindingFlags.Public)
            .Select(x => new EnumValue(x.Name, Convert.ToInt32(Enum.Parse(type, x.Name))))
            .ToArray();

        EnumDescriptor enumDescriptor = new EnumDescriptor(type, enumValues);
        enumsToBeDone.Add(type.FullName, enumDescriptor);
        return enumDescriptor;
    }

    /// <summary>
    /// Lazily yields descriptors for public instance fields, then public instance properties, then
    /// matching base-type members. AddClassToBeDone materialises the result with ToArray. Only the
    /// first attribute of each kind is consulted.
    /// </summary>
    protected IEnumerable<PropertyDescriptor> EnumerateMembers(Type objectType)
    {
        foreach (var field in objectType.GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            // FirstOrDefault on no attributes yields false, so a member without
            // TypeScriptAttribute is kept. A member is dropped when Include is false, or when it
            // is NonSerialized, of type ExtensionDataObject, or marked read-only.
            if (field.GetCustomAttributes(typeof(TypeScriptAttribute), true).Select(x => !((TypeScriptAttribute)x).Include).FirstOrDefault()
                || CollectionHelpers.HasElements(field.GetCustomAttributes(typeof(NonSerializedAttribute), true))
                || field.FieldType == typeof(ExtensionDataObject)
                || MemberInfoIsReadOnly(field))
                continue;

            // hasValue is true only when the first JsonPropertyAttribute sets NullValueHandling to
            // Ignore. Without that attribute it is false.
            bool hasValue = field.GetCustomAttributes(typeof(JsonPropertyAttribute), true)
                .Select(x => ((JsonPropertyAttribute)x).NullValueHandling == NullValueHandling.Ignore)
                .FirstOrDefault();

            if (field.GetCustomAttributes(typeof(TypeScriptAttribute), true).Select(x => ((TypeScriptAttribute)x).Include).FirstOrDefault())
            {
                string alias = field.GetCustomAttributes(typeof(TypeScriptAttribute), true)
                    .Select(x => ((TypeScriptAttribute)x).Alias)
                    .FirstOrDefault();
                yield return new PropertyDescriptor(field.Name, field.FieldType, hasValue, alias);
            }
            yield return new PropertyDescriptor(field.Name, field.FieldType, hasValue);
        }

        foreach (var property in objectType.GetProperties(BindingFlags.Instance | BindingFlags.Public))
        {
            if (property.GetCustomAttributes(typeof(TypeScriptAttribute), true).Select(x => !((TypeScriptAttribute)x).Include).FirstOrDefault()
                || CollectionHelpers.HasElements(property.GetCustomAttributes(typeof(NonSerializedAttribute), true))
                || property.PropertyType == typeof(ExtensionDataObject)
                || MemberInfoIsReadOnly(property))
                continue;

            bool hasValue = property.GetCustomAttributes(typeof(JsonPropertyAttribute), true)
                .Select(x => ((JsonPropertyAttribute)x).NullValueHandling == NullValueHandling.Ignore)
                .FirstOrDefault();

            if (property.GetCustomAttributes(typeof(TypeScriptAttribute), true).Select(x => ((TypeScriptAttribute)x).Include).FirstOrDefault())
            {
                string alias = property.GetCustomAttributes(typeof(TypeScriptAttribute), true)
                    .Select(x => ((TypeScriptAttribute)x).Alias)
                    .FirstOrDefault();
                yield return new PropertyDescriptor(property.Name, property.PropertyType, hasValue, alias);
            }
            yield return new PropertyDescriptor(property.Name, property.PropertyType, hasValue);
        }

        // Base members are appended after own members. The recursion climbs the BaseType chain
        // while each base's namespace starts with the resolved prefix.
        if (objectType.BaseType != null && objectType.BaseType.Namespace != null && objectType.BaseType.Namespace.StartsWith(StringResolver.Resolve(539601248)))
        {
            foreach (var member in EnumerateMembers(objectType.BaseType))
                yield return member;
        }
    }

    /// <summary>
    /// True only when a ReadOnlyMemberAttribute is found on the member.
    /// </summary>
    private static bool MemberInfoIsReadOnly(MemberInfo mi)
    {
        if (CustomAttributeExtensions.GetCustomAttribute(mi, typeof(ReadOnlyMemberAttribute)) != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Builds one module per enum passing the prefix filter. Each module has an opening line with
    /// the enum name, one line per value with the sanitized name and its int value, and a closing
    /// line. The target path comes from the enum's source type.
    /// </summary>
    private IEnumerable<ExportTarget> GenerateEnumerationsModuleFile(IEnumerable<EnumDescriptor> ifcEnumerations)
    {
        List<ExportTarget> ifcModules = new List<ExportTarget>();

        StringBuilder ifcEnumerationModuleBuilder;

        foreach (EnumDescriptor ifcEnumeration in ifcEnumerations)
        {
            if (_enumPrefixFilter != null && !ifcEnumeration.GetSourceTypeName().StartsWith(_enumPrefixFilter, StringComparison.InvariantCultureIgnoreCase))
                continue;

            ifcEnumerationModuleBuilder = new StringBuilder();
            ifcEnumerationModuleBuilder.AppendLine(string.Format(StringResolver.Resolve(539501783), ifcEnumeration.Name, '{'));

            foreach (EnumValue ifcEnumeratedMember in ifcEnumeration.Members)
            {
                ifcEnumerationModuleBuilder.AppendLine(string.Format(StringResolver.Resolve(539501629), NameSanitizer.SanitizeName(ifcEnumeratedMember.Name, false), ifcEnumeratedMember.Value));
            }

            ifcEnumerationModuleBuilder.AppendLine(string.Format(StringResolver.Resolve(539556668), '}'));

            ifcModules.Add(
                new ExportTarget(
                    ifcEnumeration.Name,
                    ifcEnumerationModuleBuilder.ToString(),
                    NameSanitizer.GetTargetPath(ifcEnumeration.GetSourceType())));
        }

        return ifcModules;
    }

    /// <summary>
    /// Recurses through generic arguments to any depth. For example, List&lt;LongKey?&gt; matches
    /// through LongKey?.
    /// </summary>
    private bool IsFilteredType(Type type)
    {
        if (TypesToBeFiltered.Contains(type))
            return true;

        if (type.GenericTypeArguments.Any(x => IsFilteredType(x)))
            return true;

        return false;
    }

    /// <summary>
    /// For each class, writes an optional header, sorted imports, a declaration with per-member doc
    /// lines and a second block that assigns each member a default value. Alias modules follow when
    /// enabled. The enum list passed to GenerationResult starts empty, and Generate adds the enum
    /// modules afterwards.
    /// </summary>
    private GenerationResult GenerateClassesModuleFile(List<TypeDefinition> ifcClasses)
    {
        List<ExportTarget> ifcModules = new List<ExportTarget>();
        List<ExportTarget> enumerationModules = new List<ExportTarget>();
        string declarationKeyword = StringResolver.Resolve(539501611);

        foreach (TypeDefinition ifcClass in ifcClasses)
        {
            // Enum types that reached the class dictionary are skipped here, because enums are
            // rendered by GenerateEnumerationsModuleFile.
            if (ifcClass.GetSourceType().IsEnum)
                continue;

            if (_enumPrefixFilter != null && !ifcClass.GetSourceTypeName().StartsWith(_enumPrefixFilter, StringComparison.InvariantCultureIgnoreCase))
                continue;

            StringBuilder ifcClassModuleBuilder = new StringBuilder();

            // The header is written at most once per class, however many properties match.
            if (ifcClass.Properties.Any(x => IsFilteredType(x.Type)))
            {
                ifcClassModuleBuilder.AppendLine(StringResolver.Resolve(539504226));
                ifcClassModuleBuilder.AppendLine();
            }

            if (GetEmitInheritance() && CollectionHelpers.HasItems(ifcClass.References))
            {
                HashSet<string> importedNames = new HashSet<string>();
                List<string> imports = new List<string>();

                // A name is recorded as imported before the self-reference check, so later
                // references with the same name are skipped either way.
                foreach (TypeReference reference in ifcClass.References)
                {
                    string referenceName = reference.Name;
                    if (importedNames.Contains(referenceName))
                        continue;

                    importedNames.Add(referenceName);

                    if (ifcClass.GetSourceType() == reference.GetOwner().GetSourceType())
                        continue;

                    // Each import path is the relative path to the referenced type, a separator
                    // and the sanitized name. It gets a resolved prefix when HasLinkIn matches,
                    // then passes through ApplyLinks.
                    if (GetEmitAliasTypes() || !ifcClass.Name.Equals(referenceName))
                    {
                        string importPath = NameSanitizer.GetRelativePath(ifcClass.GetSourceType(), reference.GetOwner().GetSourceType(), GetOptions())
                            + StringResolver.Resolve(539594735)
                            + NameSanitizer.SanitizeName(referenceName, false);

                        if (GetOptions().HasLinkIn(importPath))
                        {
                            importPath = StringResolver.Resolve(539501833) + importPath;
                        }

                        imports.Add(string.Format(StringResolver.Resolve(539501595), '{', referenceName, '}', GetOptions().ApplyLinks(importPath)));
                    }
                }

                // Imports are sorted with the default string comparer, so their order doesn't
                // follow the member order.
                foreach (string import in imports.OrderBy(x => x))
                {
                    ifcClassModuleBuilder.AppendLine(import);
                }
                ifcClassModuleBuilder.AppendLine();
            }

            // typeName is used for the declaration and for the second block's type reference.
            string typeName = (GetUseNamePrefix() ? _namespaceName : string.Empty) + ifcClass.Name;
            ifcClassModuleBuilder.AppendLine(string.Format(StringResolver.Resolve(539501686), declarationKeyword, typeName, '{'));

            foreach (PropertyDescriptor ifcMember in ifcClass.Properties)
            {
                // A doc block opens only for deprecated or described members. A null description
                // falls back to a resolved default text.
                if (ifcMember.IsDeprecated() || ifcMember.HasDescription())
                {
                    ifcClassModuleBuilder.AppendLine(StringResolver.Resolve(539501202));

                    if (ifcMember.IsDeprecated())
                    {
                        ifcClassModuleBuilder.AppendLine(StringResolver.Resolve(539501661));
                        ifcClassModuleBuilder.AppendLine(StringResolver.Resolve(539507588));
                    }

                    if (ifcMember.HasDescription())
                    {
                        ifcClassModuleBuilder.AppendLine(StringResolver.Resolve(539501202));
                        ifcClassModuleBuilder.AppendLine(StringResolver.Resolve(539507519) + (ifcMember.GetDescription() ?? StringResolver.Resolve(539507496)));
                    }

                    ifcClassModuleBuilder.AppendLine(StringResolver.Resolve(539500934));
                }

                // Each member line holds the sanitized name, the type string from
                // NameSanitizer.GetTypeName and an optional-marker suffix when IsOptional returns
                // true.
                ifcClassModuleBuilder.AppendLine(
                    StringResolver.Resolve(539550537)
                    + NameSanitizer.SanitizeName(ifcMember.Name, true)
                    + StringResolver.Resolve(539601613)
                    + NameSanitizer.GetTypeName(ifcMember.Type, FormatKind.Declaration).ToTypeString()
                    + (ifcMember.IsOptional() ? StringResolver.Resolve(539507465) : string.Empty)
                    + StringResolver.Resolve(539573034));
            }

            ifcClassModuleBuilder.AppendLine(string.Format(StringResolver.Resolve(539556668), '}'));
            ifcClassModuleBuilder.AppendLine();

            // The second block uses ifcClass.Name without the name prefix, while the inner line
            // uses typeName.
            ifcClassModuleBuilder.AppendLine(string.Format(StringResolver.Resolve(539507574), ifcClass.Name, StringResolver.Resolve(539507544), '{'));
            ifcClassModuleBuilder.AppendLine(string.Format(StringResolver.Resolve(539507526), typeName, '{'));
            ifcClassModuleBuilder.AppendLine(string.Format(StringResolver.Resolve(539501462), '{'));

            // Writes one line per member, in the same order as the declaration, with its default
            // value from NameSanitizer.GetDefaultValue.
            foreach (PropertyDescriptor ifcMember in ifcClass.Properties)
            {
                ifcClassModuleBuilder.AppendLine(
                    StringResolver.Resolve(539502636)
                    + NameSanitizer.SanitizeName(ifcMember.Name, true)
                    + StringResolver.Resolve(539601613)
                    + NameSanitizer.GetDefaultValue(ifcMember.Type)
                    + StringResolver.Resolve(539574497));
            }

            ifcClassModuleBuilder.AppendLine(string.Format(StringResolver.Resolve(539501215), '}'));
            ifcClassModuleBuilder.AppendLine(string.Format(StringResolver.Resolve(539503649), '}'));
            ifcClassModuleBuilder.AppendLine(string.Format(StringResolver.Resolve(539556668), '}'));

            ifcModules.Add(
                new ExportTarget(
                    ifcClass.Name,
                    ifcClassModuleBuilder.ToString(),
                    NameSanitizer.GetTargetPath(ifcClass.GetSourceType())));
        }

        // A second pass applies the same enum and prefix filters. Each alias module is registered
        // under the class's name and target path, so it shares both with the class module added
        // above.
        if (GetEmitAliasTypes())
        {
            foreach (TypeDefinition ifcClass in ifcClasses)
            {
                if (ifcClass.GetSourceType().IsEnum)
                    continue;

                if (_enumPrefixFilter != null && !ifcClass.GetSourceTypeName().StartsWith(_enumPrefixFilter, StringComparison.InvariantCultureIgnoreCase))
                    continue;

                string aliasName = GetAliasName(ifcClass.Name);
                StringBuilder aliasModuleBuilder = new StringBuilder();

                aliasModuleBuilder.AppendLine(string.Format(StringResolver.Resolve(539507369), '{', aliasName, '}', GetUnknownType(), NameSanitizer.SanitizeName(aliasName, false)));
                aliasModuleBuilder.AppendLine();
                aliasModuleBuilder.AppendLine(string.Format(StringResolver.Resolve(539507454), declarationKeyword, ifcClass.Name, aliasName, '{'));
                aliasModuleBuilder.AppendLine();
                aliasModuleBuilder.AppendLine(string.Format(StringResolver.Resolve(539507417), '{'));
                aliasModuleBuilder.AppendLine(StringResolver.Resolve(539507392));
                aliasModuleBuilder.AppendLine(string.Format(StringResolver.Resolve(539503649), '}'));
                aliasModuleBuilder.AppendLine(string.Format(StringResolver.Resolve(539556668), '}'));

                ifcModules.Add(
                    new ExportTarget(
                        ifcClass.Name,
                        aliasModuleBuilder.ToString(),
                        NameSanitizer.GetTargetPath(ifcClass.GetSourceType())));
            }
        }

        return new GenerationResult(ifcModules, enumerationModules);
    }

    /// <summary>
    /// The alias name is a resolved prefix followed by the class name.
    /// </summary>
    private string GetAliasName(string name)
    {
        return StringResolver.Resolve(539507247) + name;
    }
}
