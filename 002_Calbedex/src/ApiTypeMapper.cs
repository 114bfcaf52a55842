/*
 * Maps .NET types to trees of IMetadataKey converters and derives type names, property names and
 * namespace paths for generated output. CreateConverter checks a type against a fixed order of
 * cases, and it recurses for nullable, dictionary and collection element types. The format
 * argument is read only in the binary-data branch, and recursive calls pass FormatKind.best
 * instead of the caller's format. The name helpers run every segment through ToJsonPropertyName.
 * GetRelativeNamespace builds a fresh linked list of NamespaceNode objects on each call, marks the
 * root prefix two namespaces share, and walks those links to write a path relative to the parent
 * type.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Newtonsoft.Json.Serialization;

internal static class ApiTypeMapper
{
    /// <summary>
    /// A single resolver instance is shared by every ToJsonPropertyName call that falls back to
    /// camel casing.
    /// </summary>
    private static readonly CamelCasePropertyNamesContractResolver CamelCaseContractResolver = new CamelCasePropertyNamesContractResolver();

    // Builds converters based on the C# type and the requested format.
    public static IMetadataKey CreateConverter(LabelInfo a, FormatKind b)
    {
        // Wrap nullable value types and arrays before mapping.
        Type t = a.GetValueType();

        // The nullable step runs before the array step, so a label that is both turns int into
        // Nullable<int>[]. The collection branch then keeps the Number-or-Null element converter,
        // because Nullable<int> is a value type.
        if (a.IsNullable)
        {
            // GetNullableType returns reference types and existing Nullable<T> unchanged.
            t = GetNullableType(t);
        }

        if (a.IsArray)
        {
            t = t.MakeArrayType();
        }

        return CreateConverter(t, b);
    }

    /// <summary>
    /// Cases are tried top to bottom and the first hit wins, so their order matters. The enum check
    /// must come before IsNumericType, because Type.GetTypeCode reports an enum's underlying
    /// integer code. byte[] is caught before the collection branch, so it is not treated as a list
    /// of numbers. DateTime, Guid and EntityId are caught here only in their plain form; DateTime?
    /// falls through to the Nullable branch.
    /// </summary>
    public static IMetadataKey CreateConverter(Type a, FormatKind b)
    {
        if (a == null)
        {
            throw new ArgumentNullException(
                StringResolver.ResolveString(-1736959634),
                StringResolver.ResolveString(-1736959647));
        }

        if (a.IsEnum)
        {
            return new EnumConverter(a);
        }

        if (a == typeof(bool))
        {
            return new BoolConverter();
        }

        if (a == typeof(char))
        {
            // char shares the text converter but gets no null option, since char is a value type.
            return new StringConverter();
        }

        // Numeric types.
        if (IsNumericType(a))
        {
            return new NumberConverter();
        }

        if (a == typeof(void))
        {
            // System.Void is a value type, so without this check void would fall through to the
            // final value-type branch and get a ComplexTypeConverter.
            return new EmptyComponent();
        }

        // A string is a special case, as it may included a "null" value anyway.
        if (a == typeof(string))
        {
            // string is a reference type, so it gets String or Null. The dictionary and collection
            // branches strip the Null option again for string keys and elements through
            // GetFirstOption.
            return new CompositeConverter(
                new IMetadataKey[] { new StringConverter(), new NullConverter() });
        }

        // Fields of type 'object' or 'XElement' are 'freestanding' in this context.
        if (a == typeof(object) ||
            a == typeof(System.Xml.Linq.XElement) ||
            a.Name.ToLower() == StringResolver.ResolveString(-1736959676))
        {
            return new ObjectConverter();
        }

        if (a == typeof(byte[]) ||
            a.Name.ToLower() == StringResolver.ResolveString(-1736961063) ||
            a == typeof(Stream))
        {
            // Only the two serialization formats accept binary data as Binary, String or Null;
            // every other format treats it as a plain object.
            if (b == FormatKind.serialization ||
                b == FormatKind.serializationWithStringEnums)
            {
                return new CompositeConverter(
                    new IMetadataKey[]
                    {
                        new BinaryConverter(),
                        new StringConverter(),
                        new NullConverter()
                    });
            }
            else
            {
                return new ObjectConverter();
            }
        }

        if (a == typeof(DateTime) ||
            a == typeof(DateTimeOffset))
        {
            // Because this check comes before the Nullable<T> branch, only the plain DateTime and
            // DateTimeOffset land here.
            return new EmptyStatusSource();
        }

        if (a == typeof(Guid))
        {
            return new StringConverter();
        }

        if (a == typeof(EntityId))
        {
            return new OpaqueValueConverter();
        }

        // Nullable.GetUnderlyingType returns null for anything that is not Nullable<T>. For int?
        // the inner converter is NumberConverter, so the result is Number or Null.
        Type inner = Nullable.GetUnderlyingType(a);

        if (inner != null)
        {
            return new CompositeConverter(
                new IMetadataKey[] 
                {
                    CreateConverter(inner, FormatKind.best), new NullConverter()
                });
        }

        // Dictionaries are tested before IsCollectionType, so a dictionary type never reaches the
        // list branch. Generic argument 0 is the key type and argument 1 is the value type.
        if (ItemDescriber.IsDictionaryType(a))
        {
            Type[] innerTypes = a.GetGenericArguments();

            Type keyType = innerTypes[0];
            IMetadataKey serializableForKeyType = CreateConverter(keyType, FormatKind.best);            
            IMetadataKey serializableForValueType = CreateConverter(innerTypes[1], FormatKind.best);           
            IMetadataKey serializableForValue = serializableForValueType;

            // Reference-typed keys use the inner converter without the null option.
            if (!keyType.IsValueType)
            {
                CompositeConverter composite = serializableForKeyType as CompositeConverter;
                if (composite != null)
                {
                    // GetFirstOption keeps only the first converter of the composite, so a string
                    // key yields StringConverter alone. Value-typed keys keep their full
                    // converter, and the value converter is never stripped.
                    serializableForKeyType = composite.GetFirstOption();
                }
            }

            // The dictionary itself may be null, hence the outer Null option. For example,
            // Dictionary<string,int> becomes Dictionary(String, Number) or Null.
            return new CompositeConverter(
                new IMetadataKey[] 
                {
                    new DictionaryConverter(serializableForKeyType, serializableForValue), new NullConverter()
                });
        }

        // Arrays, plus the generic types matched by name in GetCollectionElementType, land here.
        // For example, string[] has element string, whose String-or-Null composite is stripped to
        // StringConverter, so the result is List(String) or Null.
        if (IsCollectionType(a))
        {
            Type elementType = GetCollectionElementType(a);
            IMetadataKey serializableForElement = CreateConverter(elementType, FormatKind.best);

            // Reference-typed elements use the inner converter without the null option.
            if (!elementType.IsValueType)
            {
                CompositeConverter composite = serializableForElement as CompositeConverter;
                if (composite != null)
                {
                    serializableForElement = composite.GetFirstOption();
                }
            }

            return new CompositeConverter(
                new IMetadataKey[]
                {
                    new ListConverter(serializableForElement), new NullConverter()
                });
        }

        // Json is 'freestanding' when the class is a complex type (ie not primitive, string-based or enum)
        if (!a.IsValueType && !a.IsPrimitive)
        {
            // Any reference type still unmatched is a complex object that may itself be null.
            return new CompositeConverter(
                new IMetadataKey[]
                {
                    new ComplexTypeConverter(a), new NullConverter()
                });
        }
        else if (a.IsValueType)
        {
            // Remaining value types, such as user structs, get a ComplexTypeConverter with no null
            // option.
            return new ComplexTypeConverter(a);
        }

        throw new NotSupportedException(StringResolver.ResolveString(-1736959653) + 
            a.FullName + 
            StringResolver.ResolveString(-1736959832));
    }

    public static bool IsNullableType(Type type)
    {
        // True only for Nullable<T>: int? gives true, while int and string give false.
        return Nullable.GetUnderlyingType(type) != null;
    }

    public static Boolean IsCollectionType(Type type)
    {
        // Relies on GetCollectionElementType returning null for anything it does not recognise.
        return GetCollectionElementType(type) != null;
    }

    public static bool HasGenericArguments(Type type)
    {
        // Relies on GetGenericArgumentsOf returning null for non-generic types.
        return GetGenericArgumentsOf(type) != null;
    }

    public static bool IsPlainValueType(Type type)
    {
        // Returns false for any type whose lower-cased full name contains the resolved marker
        // string, even if it is a value type. Otherwise it reports Type.IsValueType.
        if (type.FullName.ToLower().Contains(StringResolver.ResolveString(-1736959852)))
        {
            return false;
        }

        return type.IsValueType;
    }

    public static Type GetCollectionElementType(Type type)
    {
        // Arrays are recognised by structure; every other type is recognised only by a name
        // prefix.
        if (type.IsArray)
        {
            return type.GetElementType();
        }

        Type declaredType = null;

        // Each of the four prefix checks ignores case under the current culture and requires a
        // generic type. All of them take generic argument 0, so a name matching several prefixes
        // gives the same result, and a type matching none gives null.
        if (type.Name.StartsWith(StringResolver.ResolveString(-1736879363),
                StringComparison.CurrentCultureIgnoreCase) &&
            type.IsGenericType)
        {
            declaredType = type.GetGenericArguments()[0];
        }

        if (type.Name.StartsWith(StringResolver.ResolveString(-1736960823),
                StringComparison.CurrentCultureIgnoreCase) &&
            type.IsGenericType)
        {
            declaredType = type.GetGenericArguments()[0];
        }

        if (type.Name.StartsWith(StringResolver.ResolveString(-1736959766),
                StringComparison.CurrentCultureIgnoreCase) &&
            type.IsGenericType)
        {
            declaredType = type.GetGenericArguments()[0];
        }

        if (type.Name.StartsWith(StringResolver.ResolveString(-1736959746),
                StringComparison.CurrentCultureIgnoreCase) &&
            type.IsGenericType)
        {
            declaredType = type.GetGenericArguments()[0];
        }

        return declaredType;
    }

    public static Type[] GetGenericArgumentsOf(Type type)
    {
        if (type.IsGenericType)
        {
            return type.GetGenericArguments();
        }

        return null;
    }

    public static bool IsReservedWord(string type)
    {
        // Lower-casing the input makes the comparison against the nine resolved words
        // case-insensitive.
        string typeStr = type.ToLower();

        return typeStr == StringResolver.ResolveString(-1736959132) ||
               typeStr == StringResolver.ResolveString(-1736959793) ||
               typeStr == StringResolver.ResolveString(-1736959806) ||
               typeStr == StringResolver.ResolveString(-1736875566) ||
               typeStr == StringResolver.ResolveString(-1736954188) ||
               typeStr == StringResolver.ResolveString(-1736848278) ||
               typeStr == StringResolver.ResolveString(-1736960320) ||
               typeStr == StringResolver.ResolveString(-1736959140) ||
               typeStr == StringResolver.ResolveString(-1736959787);
    }

    public static bool IsLongIntegerType(Type typeObject)
    {
        // Type.GetTypeCode returns Object for Nullable<long>, so long? gives false. An enum backed
        // by long gives true through its underlying code.
        TypeCode c = Type.GetTypeCode(typeObject);

        if ((c == TypeCode.Int64) ||
            (c == TypeCode.UInt64) ||
            (c == TypeCode.Decimal))
        {
            return true;
        }

        return false;
    }

    public static string ToJsonPropertyName(string name, bool pascalCase)
    {
        // When a string contains an underscore and consists only of capital letters before that underscore, maintain
        // that name in the output, so e.g. we use "IFC_Guid" as a name.
        // Otherwise use the camel case resolver.
        int indexOfFirstUnderscore = name.IndexOf('_');
        // For example, "IFC_Guid" has only capitals before index 3, so it is kept, and with
        // pascalCase true it becomes "iFC_Guid". "Ifc_Guid" fails at 'f' and goes to the resolver.
        // "_Guid" also goes to the resolver, because an underscore at index 0 is not greater than
        // 0.
        if (indexOfFirstUnderscore > 0)
        {
            bool isMixedFeature = true;
            for (int i = 0; i < indexOfFirstUnderscore; i++)
            {
                // Char.IsUpper is false for digits, so "A1_B" goes to the camel-case resolver.
                isMixedFeature &= Char.IsUpper(name[i]);
            }

            if (isMixedFeature)
            {
                if (pascalCase)
                {
                    name = name.Substring(0, 1).ToLower() + name.Substring(1);
                }
                
                return name;
            }
        }

        // For example, "ProjectName" becomes "projectName".
        return CamelCaseContractResolver.GetResolvedPropertyName(name);
    }

    public static string CapitalizeFirst(string name)
    {
        // null and the empty string are returned unchanged; "abc" becomes "Abc".
        return (!string.IsNullOrEmpty(name) && name.Length > 0) ?
            name.Substring(0, 1).ToUpper() + name.Substring(1) :
            name;
    }

    public static string GetRelativeNamespace(Type type, Type parentType, ExportOptions3 codegenFlavor)
    {
        // Types in the global namespace have a null Namespace and throw here.
        if (type.Namespace == null)
        {
            throw new NullReferenceException();
        }

        if (parentType.Namespace == null)
        {
            throw new NullReferenceException();
        }

        // Each namespace is split on a resolved separator into segments that are linked in both
        // directions. The nodes are created on every call, so matched flags and child links never
        // carry over between calls.
        string[] thisTypeNamespaceStrings = type.Namespace.Split(new string[] { StringResolver.ResolveString(-1736859071) }, 
            StringSplitOptions.None);
        NamespaceNode[] thisNameSpaceTypes = thisTypeNamespaceStrings.Select(n => new NamespaceNode(n)).ToArray();

        for (int i = 1; i < thisNameSpaceTypes.Length; i++)
        {
            thisNameSpaceTypes[i].SetPrevious(thisNameSpaceTypes[i - 1]);
            thisNameSpaceTypes[i - 1].SetNext(thisNameSpaceTypes[i]);
        }

        string[] parentTypeNamespaceStrings = parentType.Namespace.Split(new string[] { StringResolver.ResolveString(
            -1736859071) }, StringSplitOptions.None);
        NamespaceNode[] parentNameSpaceTypes = parentTypeNamespaceStrings.Select(n => new NamespaceNode(n)).ToArray();

        for (int i = 1; i < parentNameSpaceTypes.Length; i++)
        {
            parentNameSpaceTypes[i].SetPrevious(parentNameSpaceTypes[i - 1]);
            parentNameSpaceTypes[i - 1].SetNext(parentNameSpaceTypes[i]);
        }

        int maxLength = Math.Min(thisNameSpaceTypes.Length, parentNameSpaceTypes.Length);

        // Matching stops at the first differing segment, so only the shared root prefix is marked.
        // TryMatch also points each matched node's child at the parent's next segment.
        for (int i = 0; i < maxLength; i++)
        {
            if (!thisNameSpaceTypes[i].TryMatch(parentNameSpaceTypes[i]))
            {
                break;
            }
        }

        // The deepest segment of this type decides the case: it is matched only when this whole
        // namespace is a prefix of the parent's.
        NamespaceNode lastLinkNode = thisNameSpaceTypes.Last();

        System.Text.StringBuilder completeNamespace = new System.Text.StringBuilder();

        if (lastLinkNode.IsMatched() && (parentNameSpaceTypes.Length == thisNameSpaceTypes.Length))
        {
            // Case, same namespace
            completeNamespace.Append(StringResolver.ResolveString(-1736859071));
        }
        else if (lastLinkNode.IsMatched() && (parentNameSpaceTypes.Length > thisNameSpaceTypes.Length))
        {
            // Case, parent lies in a sub-namespace of this namespace
            completeNamespace.Append(StringResolver.ResolveString(-1736961049));

            // The child of the last matched node is the first parent segment past the shared
            // prefix. Following next links from there appends each remaining parent segment, each
            // followed by a separator.
            for (NamespaceNode referenceNode = lastLinkNode.GetChild(); referenceNode != null; referenceNode = referenceNode.GetNext())
            {
                completeNamespace.Append(ToJsonPropertyName(referenceNode.Name, false) + StringResolver.ResolveString(
                    -1736854532));
            }
        }
        else
        {
            // Case, new namespace but with some commonality in the nested path
            for (int i = thisNameSpaceTypes.Length - 1; i >= 0; i--)
            {
                // Walking up from the deepest segment, each unmatched level below the root adds
                // one copy of a resolved string.
                if ((i > 0) && !thisNameSpaceTypes[i].IsMatched())
                {
                    completeNamespace.Append(StringResolver.ResolveString(-1736959996));
                    continue;
                }
                else
                {
                    // The root parent does not yet have this type
                    if (thisNameSpaceTypes[i].IsMatched() && !codegenFlavor.HasTypeName(thisNameSpaceTypes[i].BuildPath(null)))
                    {
                        // If codegenFlavor does not know the path that BuildPath gives from the
                        // common ancestor, only the parent's segments after the shared prefix are
                        // appended. Example: this A.B.C against parent A.B.D.E. C is unmatched and
                        // adds one resolved string. B is matched and its path runs B, D, E; if
                        // that name is unknown, D and E are appended.
                        for (NamespaceNode referenceNode = thisNameSpaceTypes[i].GetChild(); referenceNode != null; referenceNode = referenceNode.GetNext())
                        {
                            completeNamespace.Append(ToJsonPropertyName(referenceNode.Name, false) + StringResolver.ResolveString(
                                -1736854532));
                        }

                        break;
                    }
                    else
                    {
                        // This branch is also reached when even the root segment differs. It adds
                        // one more resolved string, then the parent's full path from its root.
                        completeNamespace.Append(StringResolver.ResolveString(-1736959996));

                        foreach (NamespaceNode referenceNode in parentNameSpaceTypes)
                        {
                            completeNamespace.Append(ToJsonPropertyName(referenceNode.Name, false) + StringResolver.ResolveString(
                                -1736854532));
                        }
                        break;
                    }
                }
            }
        }

        // Drop a trailing separator
        return CleanTrailingSeparator(completeNamespace.ToString());
    }

    public static string GetNamespacePath(Type type)
    {
        if (type.Namespace == null)
        {
            throw new NullReferenceException();
        }

        string[] thisTypeNamespaceStrings = type.Namespace.Split(new string[] { StringResolver.ResolveString(-1736859071) }, 
            StringSplitOptions.None);
        NamespaceNode[] thisNameSpaceTypes = thisTypeNamespaceStrings.Select(n => new NamespaceNode(n)).ToArray();

        System.Text.StringBuilder completeNamespace = new System.Text.StringBuilder();

        for (int i = 0; i < thisNameSpaceTypes.Length; i++)
        {
            completeNamespace.Append(ToJsonPropertyName(thisNameSpaceTypes[i].Name, false));
            if (i < thisNameSpaceTypes.Length - 1)
            {
                completeNamespace.Append(StringResolver.ResolveString(-1736854532));
            }
        }

        // Segments are joined with the separator only between them, never after the last one.
        return CleanTrailingSeparator(completeNamespace.ToString());
    }

    // Removes a single trailing separator character.
    private static string CleanTrailingSeparator(string source)
    {
        string ret = source;
        
        // Removes exactly one character when the text ends with either resolved string.
        // GetRelativeNamespace relies on this to drop the separator its loops leave after the last
        // segment.
        if (ret.EndsWith(StringResolver.ResolveString(-1736854532)) || 
            ret.EndsWith(StringResolver.ResolveString(-1736853764)))
        {
            ret = ret.Substring(0, ret.Length - 1);
        }

        return ret;
    }

    public static string GetTypeName(Type type)
    {
        // The enum check must precede IsNumericType, since an enum's type code is its underlying
        // integer code. Other value types fall through to the name check below.
        if (type.IsValueType)
        {
            if (type.IsEnum)
            {
                return MapEnum(type);
            }

            if (IsNumericType(type))
            {
                return StringResolver.ResolveString(-1736847995);
            }

            if (type == typeof(bool))
            {
                return StringResolver.ResolveString(-1736879186);
            }

            if (type == typeof(EntityId))
            {
                return StringResolver.ResolveString(-1736959970);
            }
        }

        if (type.Name.ToLowerInvariant() == StringResolver.ResolveString(-1736960320))
        {
            return StringResolver.ResolveString(-1736959984);
        }

        return StringResolver.ResolveString(-1736875566);
    }

    private static Type GetNullableType(Type type)
    {
        // Wrap value types in Nullable<T> unless they already are nullable.
        if (type.IsValueType && !IsNullableType(type))
        {
            // Existing Nullable<T> is returned as it is, because Nullable<Nullable<T>> would break
            // the struct constraint and MakeGenericType would throw.
            return typeof(Nullable<>).MakeGenericType(type);
        }
        else
        {
            return type;
        }
    }

    private static string MapEnum(Type type)
    {
        // Enums that have a member with value 0 get the same name as numeric types. Others get a
        // name built around the key of their EnumConverter, which CreateConverter returns because
        // its enum check comes first.
        if (!type.IsEnumDefined(0))
        {
            return StringResolver.ResolveString(-1736959895) + 
                CreateConverter(type, FormatKind.best).GetKey() + 
                StringResolver.ResolveString(-1736959875);
        }
        else
        {
            return StringResolver.ResolveString(-1736847995);
        }
    }

    private static Boolean IsNumericType(Type a)
    {
        TypeCode c = Type.GetTypeCode(a);

        // Eleven numeric type codes. char and bool are excluded and handled by their own branches,
        // while enums pass because their code is that of their underlying integer.
        return (c == TypeCode.SByte) ||
               (c == TypeCode.Byte) ||
               (c == TypeCode.Int16) ||
               (c == TypeCode.UInt16) ||
               (c == TypeCode.Int32) ||
               (c == TypeCode.UInt32) ||
               (c == TypeCode.Int64) ||
               (c == TypeCode.UInt64) ||
               (c == TypeCode.Single) ||
               (c == TypeCode.Double) ||
               (c == TypeCode.Decimal);
    }

    /// <summary>
    /// One namespace segment in a doubly linked list. After TryMatch, its child link points into
    /// the other namespace's list, so path building can cross from the shared prefix into the
    /// parent's remaining segments.
    /// </summary>
    private sealed class NamespaceNode
    {
        private readonly string thisValue;
        private NamespaceNode thisPrevious;
        private NamespaceNode thisNext;
        private bool thisMatched;
        /// <summary>
        /// Set only by TryMatch, to the segment after the one it matched; stays null when that was
        /// the parent's last segment.
        /// </summary>
        private NamespaceNode thisChild;

        public NamespaceNode(string value)
        {
            thisValue = value;
        }

        public string Name
        {
            get
            {
                return thisValue;
            }
        }

        public NamespaceNode GetPrevious()
        {
            return thisPrevious;
        }

        public void SetPrevious(NamespaceNode node)
        {
            thisPrevious = node;
        }

        public NamespaceNode GetNext()
        {
            return thisNext;
        }

        public void SetNext(NamespaceNode node)
        {
            thisNext = node;
        }

        public bool IsMatched()
        {
            return thisMatched;
        }

        public void SetMatched(bool matched)
        {
            thisMatched = matched;
        }

        public NamespaceNode GetChild()
        {
            return thisChild;
        }

        public void SetChild(NamespaceNode node)
        {
            thisChild = node;
        }

        public bool TryMatch(NamespaceNode other)
        {
            // The comparison is case-sensitive under the invariant culture. On a mismatch, neither
            // the child link nor the matched flag changes.
            if (!Name.Equals(other.Name, StringComparison.InvariantCulture))
            {
                return false;
            }

            SetChild(other.GetNext());
            SetMatched(true);
            return true;
        }

        /// <summary>
        /// Passing null starts a new builder. Each node appends its converted name and recurses,
        /// preferring the child link over the next link, so from a matched node the path continues
        /// along the parent's list; every level returns the whole accumulated text.
        /// </summary>
        public string BuildPath(System.Text.StringBuilder completeNamespace)
        {
            if (completeNamespace == null)
            {
                completeNamespace = new System.Text.StringBuilder();
            }

            completeNamespace.Append(ToJsonPropertyName(Name, false));

            if (GetChild() != null)
            {
                completeNamespace.Append(StringResolver.ResolveString(-1736854532));
                GetChild().BuildPath(completeNamespace);
            }
            else if (GetNext() != null)
            {
                completeNamespace.Append(StringResolver.ResolveString(-1736854532));
                GetNext().BuildPath(completeNamespace);
            }

            return completeNamespace.ToString();
        }
    }
}
