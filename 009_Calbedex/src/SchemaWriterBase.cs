/*
 * Turns reflected .NET types and service classes into schema descriptors and hands them to
 * subclasses, which write them either as plain text or as entries of a zip archive built in
 * memory. WriteContract is the entry point for a service: it gathers public constructors, then
 * public methods up the base chain, then the types those members reach, and passes the operations,
 * sorted by name, to the abstract WriteService. DescribeType, DescribeTypeByName and BuildTypeName
 * map each CLR type to a DataTypeDescriptor, adding referenced namespaces and enum types to shared
 * sets. Finish must be called last, because compressed output only reaches the target stream
 * there.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Numerics;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using OneWayAttribute = System.Runtime.Remoting.Messaging.OneWayAttribute;

internal abstract partial class SchemaWriterBase
{
    /// <summary>
    /// When false, CollectTypes drops any type that is not a class (structs, enums, interfaces)
    /// before it recurses, so only reference types reach the collected set.
    /// </summary>
    protected bool RequireClassTypes;

    /// <summary>
    /// Non-null only in uncompressed mode, where it wraps the output stream directly; Finish
    /// flushes it.
    /// </summary>
    protected StreamWriter TextWriter;

    /// <summary>
    /// Non-null only in compressed mode; it writes into Buffer, not into the output stream, until
    /// Finish copies the finished archive across.
    /// </summary>
    protected ZipArchive ZipArchive;

    /// <summary>
    /// Backing store for ZipArchive. It is created in both modes but only holds data when
    /// compression is on.
    /// </summary>
    protected MemoryStream Buffer;

    /// <summary>
    /// Final destination stream. This class never closes it; Finish only writes to it or flushes
    /// into it.
    /// </summary>
    private Stream output;

    /// <summary>
    /// Types that DescribeType treats specially only by recording their namespace. Each must have a
    /// namespace-qualified FullName, or DescribeType throws.
    /// </summary>
    protected List<Type> KnownTypes = new List<Type>
    {
        typeof(Float2),
        typeof(Vector2),
        typeof(Vector3),
        typeof(Vector32),
        typeof(Vector42),
        typeof(Vector4),
        typeof(Matrix4x4),
        typeof(Identifier2)
    };

    /// <summary>
    /// When true, CollectMembers rejects a type whose members without an alias clash with a
    /// reserved member name.
    /// </summary>
    public bool CheckDuplicateNames = true;

    /// <summary>
    /// Grows across calls: DescribeTypeByName adds every enum type it describes, and nothing here
    /// ever clears it.
    /// </summary>
    public HashSet<Type> EnumTypes = new HashSet<Type>();

    /// <summary>
    /// Overwritten by every WriteContract call before WriteService runs, so subclasses see the
    /// version passed for the current contract.
    /// </summary>
    protected int SchemaVersion = 1;

    public SchemaWriterBase(Stream output, bool compress)
    {
        this.output = output;
        Buffer = new MemoryStream();
        // Exactly one of ZipArchive and TextWriter is set, which is how Finish tells the two modes
        // apart.
        if (compress)
        {
            // leaveOpen keeps Buffer usable after the archive is disposed, which Finish depends on
            // when it rewinds and copies it.
            ZipArchive = new ZipArchive(Buffer, ZipArchiveMode.Create, leaveOpen: true);
        }
        else
        {
            TextWriter = new StreamWriter(output);
        }
    }

    /// <summary>
    /// Receives the operations already sorted by name, the public constructor signatures and every
    /// namespace collected while describing their types.
    /// </summary>
    protected abstract void WriteService(string name, IEnumerable<ProjectDetails> operations, List<ConstructorSignature> constructors, HashSet<string> namespaces);

    /// <summary>
    /// Hook called by DescribeTypeByName for each enum and each non-collection type it describes,
    /// but only when a namespace set was supplied. The base does nothing.
    /// </summary>
    protected virtual void OnTypeReferenced(HashSet<string> namespaces, string name, Type type, bool isEnum)
    {
    }

    /// <summary>
    /// A member counts as ignored exactly when the first MemberOptionsAttribute on it has IsHidden
    /// false. With no attribute, FirstOrDefault over an empty sequence yields false, so the member
    /// is kept.
    /// </summary>
    protected virtual bool IsIgnored(MemberInfo member)
    {
        if (member.GetCustomAttributes(typeof(MemberOptionsAttribute), inherit: true).Select((object attribute) => !((MemberOptionsAttribute)attribute).IsHidden).FirstOrDefault())
        {
            return true;
        }
        return false;
    }

    public abstract void WriteType(Type type);

    public abstract void WriteType(Type type, Dictionary<string, string> nameMap);

    /// <summary>
    /// In compressed mode, disposing the archive completes it inside Buffer; only then is the
    /// buffer rewound and copied to output. Calling this twice would hit an archive that is already
    /// disposed.
    /// </summary>
    public virtual void Finish()
    {
        if (ZipArchive != null)
        {
            ZipArchive.Dispose();
            Buffer.Seek(0L, SeekOrigin.Begin);
            Buffer.CopyTo(output);
        }
        // In text mode the writer may still hold buffered characters, so this flush is what makes
        // them appear in output.
        TextWriter?.Flush();
    }

    /// <summary>
    /// Matches only closed List&lt;T&gt;, not other generic collections or subclasses of
    /// List&lt;T&gt;; null gives false.
    /// </summary>
    internal static bool IsList(Type type)
    {
        if (!(type != null) || !type.IsGenericType)
        {
            return false;
        }
        return type.GetGenericTypeDefinition() == typeof(List<>);
    }

    /// <summary>
    /// True whenever the type has an element type, which covers arrays and also pointer and by-ref
    /// types.
    /// </summary>
    protected static bool IsArrayType(Type type)
    {
        if (!(type != null))
        {
            return false;
        }
        return type.GetElementType() != null;
    }

    /// <summary>
    /// Matches only Dictionary&lt;TKey,TValue&gt; itself; null gives false.
    /// </summary>
    internal static bool IsDictionary(Type type)
    {
        if (!(type != null) || !type.IsGenericType)
        {
            return false;
        }
        return type.GetGenericTypeDefinition() == typeof(Dictionary<, >);
    }

    /// <summary>
    /// Peels nested dictionaries down to the innermost value type, e.g. Dictionary&lt;string,
    /// Dictionary&lt;int, Foo&gt;&gt; gives Foo, and a non-dictionary type comes back unchanged.
    /// </summary>
    internal static Type UnwrapDictionaryValue(Type type)
    {
        if (!IsDictionary(type))
        {
            return type;
        }
        return UnwrapDictionaryValue(type.GetGenericArguments()[1]);
    }

    /// <summary>
    /// Lazily yields the types of public instance fields, then of public instance properties,
    /// skipping members that IsIgnored rejects. Duplicate types are yielded as many times as they
    /// occur.
    /// </summary>
    protected IEnumerable<Type> GetMemberTypes(Type type)
    {
        FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
        foreach (FieldInfo fieldInfo in fields)
        {
            if (!IsIgnored(fieldInfo))
            {
                yield return fieldInfo.FieldType;
            }
        }
        PropertyInfo[] properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
        foreach (PropertyInfo propertyInfo in properties)
        {
            if (!IsIgnored(propertyInfo))
            {
                yield return propertyInfo.PropertyType;
            }
        }
    }

    /// <summary>
    /// Walks a type graph depth-first into the shared set. List, array and dictionary wrappers are
    /// never added themselves, only what they contain.
    /// </summary>
    protected void CollectTypes(HashSet<Type> types, Type type)
    {
        // Checked before any unwrapping, so a Task<Foo> argument is not matched against Foo here,
        // but a repeat visit to Foo stops at once.
        if (types.Contains(type))
        {
            return;
        }
        // Task and ValueTask become void and Task<T> becomes T, so async return types collect the
        // same as synchronous ones.
        type = UnwrapTaskType(type);
        // Value types are dropped here unless RequireClassTypes is set, so with the default false,
        // int or a struct never enters the set.
        if (!RequireClassTypes && !type.IsClass)
        {
            return;
        }
        if (type == typeof(string))
        {
            return;
        }
        if (type == typeof(ExtensionDataObject))
        {
            return;
        }
        // Only the element type is followed; for List<List<Foo>> the recursion unwraps twice and
        // adds Foo alone.
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            CollectTypes(types, type.GetGenericArguments()[0]);
            return;
        }
        if (type.IsArray)
        {
            CollectTypes(types, type.GetElementType());
            return;
        }
        // Both key and value types are followed, each through the same filters.
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<, >))
        {
            CollectTypes(types, type.GetGenericArguments()[0]);
            CollectTypes(types, type.GetGenericArguments()[1]);
            return;
        }
        // Adding before recursing lets cycles end: for a class A with a field of type A, the
        // nested call sees A in the set and returns.
        types.Add(type);
        foreach (Type item in GetMemberTypes(type))
        {
            if (!type.IsPrimitive)
            {
                CollectTypes(types, item);
            }
        }
    }

    /// <summary>
    /// Appends the type's own public instance methods, then recurses into each base type until it
    /// reaches object. Types reached by those methods go into the shared set.
    /// </summary>
    protected void CollectMethods(Type type, List<MethodInfo> methods, HashSet<Type> types)
    {
        foreach (MethodInfo methodInfo in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            // Skips compiler-named members such as property and event accessors, and one further
            // method name from the string table.
            if (!methodInfo.IsSpecialName && !(methodInfo.Name == StringTable.Get(1874160339)))
            {
                // Methods carrying MemberOptionsAttribute are still listed below, but their return
                // and parameter types are not collected.
                if (methodInfo.GetCustomAttributes(typeof(MemberOptionsAttribute), inherit: true).Count() == 0)
                {
                    CollectTypes(types, methodInfo.ReturnType);
                    ParameterInfo[] parameters = methodInfo.GetParameters();
                    foreach (ParameterInfo parameterInfo in parameters)
                    {
                        if (!parameterInfo.GetCustomAttributes(typeof(MemberOptionsAttribute), inherit: true).Any())
                        {
                            CollectTypes(types, parameterInfo.ParameterType);
                        }
                    }
                }
                // Runs for every non-special method whether or not its types were collected, so
                // the list can hold both kinds.
                methods.Add(methodInfo);
            }
        }
        // Declared-only lookup above means inherited methods come only from this recursion; the
        // base class's methods follow the derived ones in the list.
        if (!(type.BaseType == typeof(object)))
        {
            CollectMethods(type.BaseType, methods, types);
        }
    }

    /// <summary>
    /// Builds a descriptor for a member, parameter or return type. Returns null when the type
    /// cannot be described, for example ExtensionDataObject.
    /// </summary>
    public DataTypeDescriptor DescribeType(Type type, HashSet<string> namespaces)
    {
        type = UnwrapTaskType(type);
        // Known types only record their namespace, e.g. a FullName of "A.B.Vector3" adds "A.B",
        // and then go through the normal description path.
        if (KnownTypes.Contains(type))
        {
            // A known type in the global namespace has no dot to split on, so this is rejected
            // with an exception instead of adding a bogus namespace.
            if (type.FullName.LastIndexOf('.') < 0)
            {
                throw new Exception(StringTable.Get(1874160325) + type.FullName + StringTable.Get(1874160262));
            }
            namespaces?.Add(type.FullName.Substring(0, type.FullName.LastIndexOf('.')));
        }
        // byte arrays and streams are checked before array unwrapping, so byte[] is described as
        // binary and not as an array of bytes.
        if (type == typeof(byte[]) || type == typeof(Stream))
        {
            return new DataTypeDescriptor(type, StringTable.Get(1874153889), DataKind.Binary, false);
        }
        // Reached for plain void and for Task or ValueTask, which UnwrapTaskType has already
        // turned into void.
        if (type == typeof(void))
        {
            return new DataTypeDescriptor(type, StringTable.Get(1874154909), DataKind.Void, false);
        }
        // Only one level is unwrapped: for List<Foo[]> the element becomes Foo[], and that array
        // is handled by BuildTypeName.
        bool isArray = false;
        if (IsArrayType(type))
        {
            type = type.GetElementType();
            isArray = true;
        }
        if (IsList(type))
        {
            type = type.GetGenericArguments()[0];
            isArray = true;
        }
        // Called with the FullName form and the nullable marker, so int? ends with the same marker
        // that the next line tests.
        string typeName = BuildTypeName(type, true, true);
        bool isNullable = typeName.EndsWith(StringTable.Get(1874177514));
        // Trimming spaces and '?' from both ends removes the nullable marker again before the name
        // is matched against the built-in names.
        DataTypeDescriptor descriptor = DescribeTypeByName(typeName.Trim(' ', '?'), type, namespaces);
        // Also gives null when the descriptor exists but GetDescription returns null.
        if (descriptor == null || descriptor.GetDescription() == null)
        {
            return null;
        }
        // These flags are set after DescribeTypeByName, so they override whatever that call left
        // in them. IsOptional records array or list unwrapping, IsHidden the nullable marker,
        // IsPair whether the element type is a dictionary.
        descriptor.IsOptional = isArray;
        descriptor.IsHidden = isNullable;
        descriptor.IsPair = IsDictionary(type);
        return descriptor;
    }

    /// <summary>
    /// Task and ValueTask map to void, Task&lt;T&gt; and ValueTask&lt;T&gt; map to T, and any other
    /// type, generic or not, is returned as is.
    /// </summary>
    private static Type UnwrapTaskType(Type type)
    {
        if (type == typeof(Task) || type == typeof(ValueTask))
        {
            return typeof(void);
        }
        if (!type.IsGenericType)
        {
            return type;
        }
        Type genericTypeDefinition = type.GetGenericTypeDefinition();
        if (genericTypeDefinition == typeof(Task<>) || genericTypeDefinition == typeof(ValueTask<>))
        {
            return type.GetGenericArguments()[0];
        }
        return type;
    }

    /// <summary>
    /// Matches the lower-cased name against fixed groups of built-in names first; each group
    /// collapses to one canonical name and DataKind. Only unmatched names go on to the type-based
    /// path.
    /// </summary>
    public DataTypeDescriptor DescribeTypeByName(string name, Type type, HashSet<string> namespaces)
    {
        string text = name;
        string lower = name.ToLower();
        // The same name groups appear in BuildTypeName, so a name produced there lands in the same
        // group here.
        if (lower == StringTable.Get(1874160148) || lower == StringTable.Get(1874160176) || lower == StringTable.Get(1874160073) || lower == StringTable.Get(1874160057))
        {
            return new DataTypeDescriptor(type, StringTable.Get(1874160148), DataKind.Integer, false);
        }
        if (lower == StringTable.Get(1874160136) || lower == StringTable.Get(1874160038) || lower == StringTable.Get(1874179261))
        {
            return new DataTypeDescriptor(type, StringTable.Get(1874179261), DataKind.Integer, false);
        }
        if (lower == StringTable.Get(1874160163) || lower == StringTable.Get(1874160117))
        {
            return new DataTypeDescriptor(type, StringTable.Get(1874160163), DataKind.Integer, false);
        }
        if (lower == StringTable.Get(1874159978) || lower == StringTable.Get(1874159908) || lower == StringTable.Get(1874159822) || lower == StringTable.Get(1874159886))
        {
            return new DataTypeDescriptor(type, StringTable.Get(1874153812), DataKind.Text, false);
        }
        if (lower == StringTable.Get(1874160086) || lower == StringTable.Get(1874160097))
        {
            return new DataTypeDescriptor(type, StringTable.Get(1874160086), DataKind.Number, false);
        }
        if (lower == StringTable.Get(1874159936) || lower == StringTable.Get(1874159929))
        {
            return new DataTypeDescriptor(type, StringTable.Get(1874159936), DataKind.Logical, false);
        }
        if (lower == StringTable.Get(1874159871) || lower == StringTable.Get(1874160188) || lower == StringTable.Get(1874159955))
        {
            return new DataTypeDescriptor(type, StringTable.Get(1874159871), DataKind.Real, false);
        }
        if (lower == StringTable.Get(1874160013) || lower == StringTable.Get(1874159989))
        {
            return new DataTypeDescriptor(type, StringTable.Get(1874159989), DataKind.Unsigned, false);
        }
        if (lower == StringTable.Get(1874159861) || lower == StringTable.Get(1874088152))
        {
            return new DataTypeDescriptor(type, StringTable.Get(1874174128), DataKind.Identifier, false);
        }
        // Returning null here makes DescribeType return null too, so callers must handle a missing
        // descriptor.
        if (type == typeof(ExtensionDataObject))
        {
            return null;
        }
        TypeCategory category = TypeCategory.Object;
        string enumName = null;
        string enumValues = null;
        if (type != null)
        {
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>))
            {
                category = TypeCategory.Collection;
            }
            // Recurses on the underlying type's FullName, so int? is described the same as int and
            // the collection category set above is discarded.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                Type underlyingType = Nullable.GetUnderlyingType(type);
                return DescribeTypeByName(underlyingType.FullName, underlyingType, namespaces);
            }
            name = GetTypeName(type);
            text = name;
            // For enums, text keeps the real type name, while name is replaced by a fixed string
            // and the member names go into the descriptor's Group below.
            if (type.IsEnum)
            {
                category = TypeCategory.Enum;
                enumName = name;
                // Member names are joined in Enum.GetNames order, which is sorted by underlying
                // value.
                enumValues = string.Join(StringTable.Get(1874131710), Enum.GetNames(type));
                EnumTypes.Add(type);
                if (namespaces != null)
                {
                    OnTypeReferenced(namespaces, name, type, isEnum: true);
                }
                // After this replacement, the non-enum OnTypeReferenced call below is skipped
                // because type.IsEnum still holds.
                name = StringTable.Get(1874159843);
            }
        }
        // IEnumerable<T> types and calls without a namespace set are not reported to
        // OnTypeReferenced.
        if ((type == null || !type.IsEnum) && category != TypeCategory.Collection && namespaces != null)
        {
            OnTypeReferenced(namespaces, name, type, isEnum: false);
        }
        // text is the display type name, name the schema name, which differs from text only for
        // enums.
        DataTypeDescriptor descriptor = new DataTypeDescriptor(type, text, name, category, false, type);
        // Enum descriptors carry the enum's own name in Category and the joined member names in
        // Group.
        if (category == TypeCategory.Enum)
        {
            descriptor.Category = enumName;
            descriptor.Group = enumValues;
        }
        return descriptor;
    }

    /// <summary>
    /// Short name for a type: the Name-based form from BuildTypeName, arrays replaced by their
    /// element's name.
    /// </summary>
    public string GetTypeName(Type type)
    {
        string text = (type.IsGenericType ? BuildTypeName(type, true, false) : (IsArrayType(type) ? BuildTypeName(type.GetElementType(), false, false) : BuildTypeName(type, false, false)));
        // Nested types are renamed from the last dotted segment of FullName, which keeps the
        // enclosing chain. A fixed string is removed from it, then the Name of every enclosing
        // type carrying MarkerAttribute.
        if (type.IsNested)
        {
            string[] array = type.FullName.Split('.');
            text = array[array.Length - 1].Replace(StringTable.Get(1874185963), string.Empty);
            List<Type> list = new List<Type>();
            CollectDeclaringTypes(type, list);
            // The whole declaring chain is scanned, so a marker on an outer type two levels up
            // still removes that type's name.
            IEnumerable<Type> enumerable = list.Where((Type declaringType) => declaringType.GetCustomAttributes(inherit: true).Count((object attribute) => attribute is MarkerAttribute) > 0);
            foreach (Type item in enumerable)
            {
                text = text.Replace(item.Name, string.Empty);
            }
        }
        // Enum names get a fixed suffix unless they already end with it, so the suffix is never
        // doubled.
        if (type.IsEnum && !text.EndsWith(StringTable.Get(1874159766)))
        {
            text += StringTable.Get(1874159766);
        }
        return text;
    }

    /// <summary>
    /// Same as GetTypeName, but a name found in nameMap is replaced by its mapped value; a null map
    /// returns the plain name.
    /// </summary>
    public string GetMappedTypeName(Type type, Dictionary<string, string> nameMap)
    {
        string text = GetTypeName(type);
        if (nameMap != null && nameMap.ContainsKey(text))
        {
            text = nameMap[text];
        }
        return text;
    }

    /// <summary>
    /// Appends the declaring types from innermost outward, so the list ends with the outermost
    /// type.
    /// </summary>
    private void CollectDeclaringTypes(Type type, List<Type> declaringTypes)
    {
        if (type.DeclaringType == null)
        {
            return;
        }
        declaringTypes.Add(type.DeclaringType);
        CollectDeclaringTypes(type.DeclaringType, declaringTypes);
    }

    /// <summary>
    /// Builds a flat name: built-in names collapse to canonical ones, generic arity and namespace
    /// are dropped, argument names are capitalised and appended, and arrays take a fixed prefix.
    /// </summary>
    public static string BuildTypeName(Type type, bool includeAssembly, bool markNullable)
    {
        // Only the first step depends on includeAssembly, which selects FullName over Name;
        // generic branches below strip the namespace anyway.
        string text = (includeAssembly ? type.FullName : type.Name);
        string lower = text.ToLower();
        if (lower == StringTable.Get(1874160148) || lower == StringTable.Get(1874160176) || lower == StringTable.Get(1874160073) || lower == StringTable.Get(1874160057))
        {
            return StringTable.Get(1874160148);
        }
        if (lower == StringTable.Get(1874160136) || lower == StringTable.Get(1874160038) || lower == StringTable.Get(1874179261))
        {
            return StringTable.Get(1874179261);
        }
        if (lower == StringTable.Get(1874160163) || lower == StringTable.Get(1874160117))
        {
            return StringTable.Get(1874160163);
        }
        if (lower == StringTable.Get(1874159908) || lower == StringTable.Get(1874159822))
        {
            return StringTable.Get(1874153812);
        }
        if (lower == StringTable.Get(1874160086) || lower == StringTable.Get(1874160097))
        {
            return StringTable.Get(1874160086);
        }
        if (lower == StringTable.Get(1874159936) || lower == StringTable.Get(1874159929))
        {
            return StringTable.Get(1874159936);
        }
        if (lower == StringTable.Get(1874159871) || lower == StringTable.Get(1874160188) || lower == StringTable.Get(1874159955))
        {
            return StringTable.Get(1874159871);
        }
        if (lower == StringTable.Get(1874160013) || lower == StringTable.Get(1874159989))
        {
            return StringTable.Get(1874159989);
        }
        // Generic types reach this point only when their name matched none of the built-in groups
        // above.
        if (type.IsGenericType)
        {
            if (type.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                // The nullable marker is added only at the outer level; the recursive call passes
                // false so the underlying name carries none.
                text = BuildTypeName(Nullable.GetUnderlyingType(type), includeAssembly, false);
                if (markNullable)
                {
                    text += StringTable.Get(1874177514);
                }
            }
            else
            {
                // For example Name "Dictionary`2" with arguments Foo and Bar becomes "Dictionary",
                // then "DictionaryFooBar" once the argument names are appended.
                text = text.IndexOf('`') < 0 ? text : text.Substring(0, text.IndexOf('`'));
                text = text.Substring(text.LastIndexOf('.') + 1);
                Type[] genericArguments = type.GetGenericArguments();
                foreach (Type argument in genericArguments)
                {
                    string argumentName = BuildTypeName(argument, false, false);
                    // Argument names are always built in the short form and capitalised, so nested
                    // generics concatenate, e.g. List<List<Foo>> gives ListListFoo.
                    text = text + argumentName.Substring(0, 1).ToUpper() + argumentName.Substring(1);
                }
            }
        }
        else if (IsArrayType(type))
        {
            // Arrays keep includeAssembly for the element type, unlike generic arguments.
            text = StringTable.Get(1874159755) + BuildTypeName(type.GetElementType(), includeAssembly, false);
        }
        return text;
    }

    /// <summary>
    /// Returns the mapped name when nameMap has the key, and the input unchanged for a null map or
    /// a missing key.
    /// </summary>
    private string MapName(string name, Dictionary<string, string> nameMap)
    {
        if (nameMap == null || !nameMap.ContainsKey(name))
        {
            return name;
        }
        return nameMap[name];
    }

    /// <summary>
    /// Builds member entries: readable public properties first, then public fields, each group in
    /// declaration order by metadata token. A DescribeType call on every member also fills the
    /// namespace set.
    /// </summary>
    protected List<ItemInfo> CollectMembers(Type type, Dictionary<string, string> nameMap, HashSet<string> namespaces)
    {
        List<ItemInfo> list = new List<ItemInfo>();
        bool flag = type.GetCustomAttributes(typeof(DataContractAttribute), inherit: true).FirstOrDefault() != null;
        PropertyInfo[] properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
        // ExtensionDataObject properties and properties without a getter are skipped before any
        // description work.
        foreach (PropertyInfo propertyInfo in properties.OrderBy((PropertyInfo property) => property.MetadataToken))
        {
            if (!propertyInfo.CanRead || propertyInfo.PropertyType == typeof(ExtensionDataObject) || IsIgnored(propertyInfo))
            {
                continue;
            }
            DataTypeDescriptor descriptor = DescribeType(propertyInfo.PropertyType, namespaces);
            DataMemberAttribute dataMemberAttribute = (DataMemberAttribute)propertyInfo.GetCustomAttributes(typeof(DataMemberAttribute), inherit: true).FirstOrDefault();
            // IsEnabled takes IsHidden from the first MemberOptionsAttribute (false when there is
            // none), and IsVisible is true unless a DataMemberAttribute is present with IsRequired
            // false.
            list.Add(new ItemInfo
            {
                Label = MapName(propertyInfo.Name, nameMap),
                Source = descriptor,
                Description = propertyInfo.GetCustomAttributes(typeof(MemberOptionsAttribute), inherit: true).Select((object attribute) => ((MemberOptionsAttribute)attribute).Alias).FirstOrDefault(),
                IsEnabled = propertyInfo.GetCustomAttributes(typeof(MemberOptionsAttribute), inherit: true).Select((object attribute) => ((MemberOptionsAttribute)attribute).IsHidden).FirstOrDefault(),
                IsVisible = dataMemberAttribute == null || dataMemberAttribute.IsRequired
            });
        }
        FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
        foreach (FieldInfo fieldInfo in fields.OrderBy((FieldInfo field) => field.MetadataToken))
        {
            if (IsIgnored(fieldInfo))
            {
                continue;
            }
            DataTypeDescriptor descriptor2 = DescribeType(fieldInfo.FieldType, namespaces);
            DataMemberAttribute dataMemberAttribute2 = (DataMemberAttribute)fieldInfo.GetCustomAttributes(typeof(DataMemberAttribute), inherit: true).FirstOrDefault();
            list.Add(new ItemInfo
            {
                Label = MapName(fieldInfo.Name, nameMap),
                Source = descriptor2,
                Description = fieldInfo.GetCustomAttributes(typeof(MemberOptionsAttribute), inherit: true).Select((object attribute) => ((MemberOptionsAttribute)attribute).Alias).FirstOrDefault(),
                IsEnabled = fieldInfo.GetCustomAttributes(typeof(MemberOptionsAttribute), inherit: true).Select((object attribute) => ((MemberOptionsAttribute)attribute).IsHidden).FirstOrDefault(),
                IsVisible = dataMemberAttribute2 == null || dataMemberAttribute2.IsRequired
            });
        }
        // Only members without an alias are checked, so giving a member an alias exempts it from
        // this check.
        if (CheckDuplicateNames)
        {
            HashSet<string> hashSet = new HashSet<string> { StringTable.Get(1874159807) };
            // The query is lazy, so Any and Aggregate below each enumerate it again over the
            // finished list.
            IEnumerable<string> source = list.Where((ItemInfo member) => member.Description == null).Select((ItemInfo member) => member.Label);
            source = source.Intersect(hashSet);
            if (source.Any())
            {
                // The message is the fixed text plus the type name, passed through string.Format
                // with the clashing names joined behind a separator each.
                throw new ArgumentException(string.Format(StringTable.Get(1874159796) + type.Name, source.Aggregate(string.Empty, (string current, string memberName) => current + StringTable.Get(1874120500) + memberName)));
            }
        }
        return list;
    }

    /// <summary>
    /// Order matters: constructors are described first, then methods are collected, and only after
    /// that are operations built, so WriteService sees namespaces from every step.
    /// </summary>
    public void WriteContract(string name, IEnumerable<ProjectDetails> operations, IEnumerable<ItemInfo> extraParameters, Type serviceType, bool isPublic, out HashSet<Type> types, int schemaVersion, Func<ParameterInfo, bool> parameterFilter)
    {
        SchemaVersion = schemaVersion;
        HashSet<string> namespaces = new HashSet<string>();
        types = new HashSet<Type>();
        // Constructor parameter types enter types here, before any method is collected.
        List<ConstructorSignature> list = CollectConstructors(serviceType, extraParameters, types, parameterFilter, namespaces);
        List<MethodInfo> list2 = new List<MethodInfo>();
        CollectMethods(serviceType, list2, types);
        // Enumerates a snapshot, because CollectTypes may add to the same set during the loop.
        foreach (Type type in types.ToList())
        {
            CollectTypes(types, type);
        }
        List<ProjectDetails> list3 = new List<ProjectDetails>();
        if (operations != null)
        {
            list3.AddRange(operations);
        }
        foreach (MethodInfo item in list2)
        {
            // Methods with MemberOptionsAttribute become operations with a return type but no
            // parameter items, and their return type adds no namespaces.
            bool flag = item.GetCustomAttributes(typeof(MemberOptionsAttribute), inherit: true).Count() > 0;
            // A null descriptor is possible here, e.g. when the return type is
            // ExtensionDataObject.
            DataTypeDescriptor returnType = DescribeType(item.ReturnType, flag ? null : namespaces);
            ProjectDetails operation = new ProjectDetails
            {
                IsLocked = item.GetCustomAttribute<OneWayAttribute>(inherit: true) != null,
                Name = item.Name,
                Items = new List<ItemInfo>(),
                Settings = returnType,
                IsActive = item.GetCustomAttributes(typeof(FlagAttribute), inherit: true).Count() > 0,
                Owner = item.GetCustomAttributes(typeof(MemberOptionsAttribute), inherit: true).Select((object attribute) => ((MemberOptionsAttribute)attribute).Alias).FirstOrDefault(),
                IsDeleted = item.CustomAttributes.Any((CustomAttributeData attributeData) => attributeData.AttributeType == typeof(IgnoreMarkerAttribute)),
                IsPublic = isPublic
            };
            list3.Add(operation);
            if (flag)
            {
                continue;
            }
            List<ItemInfo> items = operation.Items;
            ParameterInfo[] parameters = item.GetParameters();
            foreach (ParameterInfo parameterInfo in parameters)
            {
                DataTypeDescriptor descriptor = DescribeType(parameterInfo.ParameterType, namespaces);
                // IsHidden marks parameters that have a default value; Payload holds that default
                // for FormatDefaultValue to render.
                items.Add(new ItemInfo
                {
                    Label = parameterInfo.Name,
                    Source = descriptor,
                    Description = parameterInfo.GetCustomAttributes(typeof(MemberOptionsAttribute), inherit: true).Select((object attribute) => ((MemberOptionsAttribute)attribute).Alias).FirstOrDefault(),
                    IsHidden = parameterInfo.HasDefaultValue,
                    Payload = parameterInfo.DefaultValue
                });
            }
        }
        // The sort is stable, so an overload, or an operation passed in that shares a method's
        // name, keeps its relative order.
        list3 = list3.OrderBy((ProjectDetails details) => details.Name).ToList();
        WriteService(name, list3, list, namespaces);
    }

    /// <summary>
    /// Describes each public constructor as its extra parameters followed by its filtered own
    /// parameters, and collects the parameter types into types.
    /// </summary>
    private List<ConstructorSignature> CollectConstructors(Type type, IEnumerable<ItemInfo> extraParameters, HashSet<Type> types, Func<ParameterInfo, bool> filter, HashSet<string> namespaces)
    {
        Func<ParameterInfo, bool> func = filter;
        // A null filter accepts every parameter.
        if (filter == null)
        {
            func = (ParameterInfo parameter) => true;
        }
        filter = func;
        List<ConstructorSignature> list = new List<ConstructorSignature>();
        List<ItemInfo> list2;
        DataTypeDescriptor descriptor;
        // The parameterless GetConstructors overload already returns only public instance
        // constructors, so the IsPublic check repeats that condition.
        foreach (ConstructorInfo constructorInfo in type.GetConstructors())
        {
            if (!constructorInfo.IsPublic)
            {
                continue;
            }
            list2 = new List<ItemInfo>();
            if (extraParameters != null)
            {
                // The same extraParameters items are placed at the front of every signature.
                list2.AddRange(extraParameters);
            }
            ParameterInfo[] parameters = constructorInfo.GetParameters();
            for (int index = 0; index < parameters.Length; index++)
            {
                ParameterInfo parameterInfo = parameters[index];
                if (!filter(parameterInfo))
                {
                    continue;
                }
                Type parameterType = parameterInfo.ParameterType;
                string name = parameterInfo.Name;
                descriptor = DescribeType(parameterType, namespaces);
                list2.Add(new ItemInfo
                {
                    Label = name,
                    Source = descriptor
                });
                // Parameters rejected by the filter add neither an item nor any collected types.
                CollectTypes(types, parameterInfo.ParameterType);
            }
            ConstructorSignature signature = new ConstructorSignature(list2);
            // Two constructors whose signatures compare equal under ConstructorSignature's own
            // equality make the whole call throw.
            if (list.Contains(signature))
            {
                throw new Exception(StringTable.Get(1874159727));
            }
            list.Add(signature);
        }
        // Returns a new list, not the working one.
        return list.ToList();
    }

    /// <summary>
    /// Renders a parameter's default value as text. A null Payload gives a fixed string, strings
    /// and chars are wrapped by format strings, and every other type uses ToString.
    /// </summary>
    internal static string FormatDefaultValue(ItemInfo item)
    {
        if (item.Payload == null)
        {
            return StringTable.Get(1874186234);
        }
        Type type = item.Payload.GetType();
        if (type == typeof(string))
        {
            return string.Format(StringTable.Get(1874159574), item.Payload);
        }
        if (type == typeof(char))
        {
            return string.Format(StringTable.Get(1874159562), item.Payload);
        }
        // Float and double use the invariant culture, so 1.5 prints as "1.5" even when the current
        // culture uses a decimal comma.
        if (type == typeof(float))
        {
            return Convert.ToString((float)item.Payload, CultureInfo.InvariantCulture);
        }
        if (type == typeof(double))
        {
            return Convert.ToString((double)item.Payload, CultureInfo.InvariantCulture);
        }
        return item.Payload.ToString();
    }

    /// <summary>
    /// Per-member options read by reflection: IsHidden feeds IsIgnored and IsEnabled, and Alias
    /// becomes an item's Description or an operation's Owner.
    /// </summary>
    public sealed class MemberOptionsAttribute : Attribute
    {
        public bool IsHidden;

        public string Alias = string.Empty;

        public string Description = string.Empty;
    }
}
