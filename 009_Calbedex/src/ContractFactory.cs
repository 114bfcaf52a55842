/*
 * Maps .NET types to INode contract trees and turns namespaces into camel-cased path strings,
 * taking fixed name strings from StringTable. CreateMemberContract adjusts a descriptor's type and
 * hands it to CreateContract. CreateContract tests the type against an ordered chain of cases and
 * recurses with NameStyle.TypeArgument into nullable, dictionary and collection element types.
 * GetRelativeNamespacePath splits two namespaces into linked NamespaceNode chains, marks their
 * common prefix, and builds a path from the source namespace to the target one. GetSchemaTypeName
 * gives a schema name string for a type, and the remaining helpers classify types and recase
 * names.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Newtonsoft.Json.Serialization;

internal static class ContractFactory
{
    /// <summary>
    /// One shared Newtonsoft resolver; only its GetResolvedPropertyName is used, in
    /// ToCamelCaseSegment, so a name like "FooBar" becomes "fooBar".
    /// </summary>
    private static readonly CamelCasePropertyNamesContractResolver CamelCaseResolver = new CamelCasePropertyNamesContractResolver();

    /// <summary>
    /// The nullable wrap runs before the array step, so a descriptor over int that is both hidden
    /// and optional yields int?[]. A hidden string stays string because ToNullableType leaves
    /// reference types alone.
    /// </summary>
    public static INode CreateMemberContract(DataTypeDescriptor descriptor, NameStyle style)
    {
        Type type = descriptor.GetSourceType();
        if (descriptor.IsHidden)
        {
            type = ToNullableType(type);
        }
        if (descriptor.IsOptional)
        {
            type = type.MakeArrayType();
        }
        return CreateContract(type, style);
    }

    /// <summary>
    /// The first matching case wins, and later cases rely on earlier ones having already taken
    /// their types.
    /// </summary>
    public static INode CreateContract(Type type, NameStyle style)
    {
        if (type == null)
        {
            throw new ArgumentNullException(StringTable.Get(1874164724), StringTable.Get(1874164713));
        }
        // Enums must be caught first: Type.GetTypeCode returns an enum's underlying code, so
        // IsNumericType would otherwise treat an enum as a number.
        if (type.IsEnum)
        {
            return new EnumNode(type);
        }
        if (type == typeof(bool))
        {
            return new DefaultNode();
        }
        if (type == typeof(char))
        {
            return new PlaceholderNode();
        }
        // Int64 and UInt64 get DefaultDescriptor; every other numeric code, decimal included, gets
        // ContainerNode.
        if (IsNumericType(type))
        {
            if (IsLongType(type))
            {
                return new DefaultDescriptor();
            }
            return new ContainerNode();
        }
        if (type == typeof(void))
        {
            return new EmptyProvider();
        }
        // With NameStyle.Property a string gets a bare PlaceholderNode; every other style pairs it
        // with a NullEntry.
        if (type == typeof(string))
        {
            if (style == NameStyle.Property)
            {
                return new PlaceholderNode();
            }
            return new CompositeItems(new INode[] { new PlaceholderNode(), new NullEntry() });
        }
        // The table comparison uses the lowercased Type.Name, not the full name, so a type with
        // that name matches whatever its namespace.
        if (type == typeof(object) || type == typeof(XElement) || type.Name.ToLower() == StringTable.Get(1874164622))
        {
            return new DefaultContext();
        }
        // byte[] is matched here, before the collection check, so it is never treated as an array
        // of bytes. Only the exact Stream type equals typeof(Stream); a subclass falls through to
        // the later reference-type case. Parameters and return values get a three-part composite,
        // other styles DefaultContext.
        if (type == typeof(byte[]) || type.Name.ToLower() == StringTable.Get(1874159181) || type == typeof(Stream))
        {
            if (style == NameStyle.Parameter || style == NameStyle.ReturnValue)
            {
                return new CompositeItems(new INode[] { new ExportStepBase(), new PlaceholderNode(), new NullEntry() });
            }
            return new DefaultContext();
        }
        if (type == typeof(DateTime) || type == typeof(DateTimeOffset))
        {
            return new EmptyNode();
        }
        if (type == typeof(Guid))
        {
            return new PlaceholderNode();
        }
        if (type == typeof(Identifier2))
        {
            return new TitledItem();
        }
        // Nullable<T> reports TypeCode.Object, so int? skips the numeric check and lands here.
        // Example: int? gives CompositeItems of ContainerNode (built for int) and NullEntry.
        Type underlyingType = Nullable.GetUnderlyingType(type);
        if (underlyingType != null)
        {
            return new CompositeItems(new INode[] { CreateContract(underlyingType, NameStyle.TypeArgument), new NullEntry() });
        }
        // Key and value contracts are built with TypeArgument style, and GetParent is taken on
        // each before they are combined. This test comes before the collection test.
        if (SchemaWriterBase.IsDictionary(type))
        {
            Type[] arguments = type.GetGenericArguments();
            INode keyNode = CreateContract(arguments[0], NameStyle.TypeArgument).GetParent();
            INode valueNode = CreateContract(arguments[1], NameStyle.TypeArgument).GetParent();
            return new CompositeItems(new INode[] { new CombinedRule(keyNode, valueNode), new NullEntry() });
        }
        // Covers arrays and the generic types whose names start with one of the prefixes in
        // GetCollectionItemType; string and byte[] never get here because they matched earlier.
        if (IsCollectionType(type))
        {
            INode itemNode = CreateContract(GetCollectionItemType(type), NameStyle.TypeArgument).GetParent();
            return new CompositeItems(new INode[] { new WrappedValue(itemNode), new NullEntry() });
        }
        // Any other reference type becomes a named type node paired with NullEntry; the remaining
        // value types, such as structs, get the named node alone.
        if (!type.IsValueType && !type.IsPrimitive)
        {
            return new CompositeItems(new INode[] { new TypeNameNode(type), new NullEntry() });
        }
        if (type.IsValueType)
        {
            return new TypeNameNode(type);
        }
        throw new NotSupportedException(StringTable.Get(1874164671) + type.FullName + StringTable.Get(1874164658));
    }

    public static bool IsNullableType(Type type)
    {
        return Nullable.GetUnderlyingType(type) != null;
    }

    /// <summary>
    /// True exactly when GetCollectionItemType finds an item type, so arrays and the generic types
    /// with the listed name prefixes qualify.
    /// </summary>
    public static bool IsCollectionType(Type type)
    {
        return GetCollectionItemType(type) != null;
    }

    public static bool IsGenericType(Type type)
    {
        // Open generic definitions count too, since Type.IsGenericType is true for them.
        return GetGenericArgumentsOrNull(type) != null;
    }

    /// <summary>
    /// Returns false for any type whose lowercased full name contains the table entry, even when it
    /// is a struct; otherwise it mirrors Type.IsValueType.
    /// </summary>
    public static bool IsPlainValueType(Type type)
    {
        if (type.FullName.ToLower().Contains(StringTable.Get(1874164606)))
        {
            return false;
        }
        return type.IsValueType;
    }

    /// <summary>
    /// Arrays give their element type. Otherwise, a generic type whose Name starts with one of four
    /// table prefixes gives its first generic argument; the prefixes are compared
    /// case-insensitively in the current culture. Name includes the arity suffix, which does not
    /// affect a prefix test. A later match overwrites itemType with the same argument, so the order
    /// of the tests does not change the result, and no match returns null.
    /// </summary>
    public static Type GetCollectionItemType(Type type)
    {
        if (type.IsArray)
        {
            return type.GetElementType();
        }
        Type itemType = null;
        if (type.Name.StartsWith(StringTable.Get(1874165238), StringComparison.CurrentCultureIgnoreCase))
        {
            if (type.IsGenericType)
            {
                itemType = type.GetGenericArguments()[0];
            }
        }
        if (type.Name.StartsWith(StringTable.Get(1874159453), StringComparison.CurrentCultureIgnoreCase) && type.IsGenericType)
        {
            itemType = type.GetGenericArguments()[0];
        }
        if (type.Name.StartsWith(StringTable.Get(1874164592), StringComparison.CurrentCultureIgnoreCase) && type.IsGenericType)
        {
            itemType = type.GetGenericArguments()[0];
        }
        if (type.Name.StartsWith(StringTable.Get(1874164580), StringComparison.CurrentCultureIgnoreCase) && type.IsGenericType)
        {
            itemType = type.GetGenericArguments()[0];
        }
        return itemType;
    }

    public static Type[] GetGenericArgumentsOrNull(Type type)
    {
        if (!type.IsGenericType)
        {
            return null;
        }
        return type.GetGenericArguments();
    }

    /// <summary>
    /// Lowercases the word, so it must not be null, and returns true only for an exact match with
    /// one of the nine table entries.
    /// </summary>
    public static bool IsNullishWord(string word)
    {
        string lower = word.ToLower();
        return lower == StringTable.Get(1874165188)
            || lower == StringTable.Get(1874165292)
            || lower == StringTable.Get(1874095962)
            || lower == StringTable.Get(1874160086)
            || lower == StringTable.Get(1874154909)
            || lower == StringTable.Get(1874164499)
            || lower == StringTable.Get(1874186234)
            || lower == StringTable.Get(1874164488)
            || lower == StringTable.Get(1874164541);
    }

    /// <summary>
    /// decimal? reports TypeCode.Object, so only plain decimal returns true.
    /// </summary>
    public static bool IsDecimalType(Type type)
    {
        return Type.GetTypeCode(type) == TypeCode.Decimal;
    }

    /// <summary>
    /// Takes a fixed path when there is an underscore at index 1 or later and every character
    /// before it is an uppercase letter. The name then keeps its casing, except that lowerFirst
    /// lowers the first character: "MAX_SIZE" stays as is or becomes "mAX_SIZE". Any other name
    /// goes to the Newtonsoft resolver, including one with a leading underscore or a digit before
    /// the underscore. Every caller in this file passes false.
    /// </summary>
    public static string ToCamelCaseSegment(string name, bool lowerFirst)
    {
        int underscoreIndex = name.IndexOf('_');
        if (underscoreIndex > 0)
        {
            bool allUpper = true;
            for (int i = 0; i < underscoreIndex; i++)
            {
                allUpper &= char.IsUpper(name[i]);
            }
            if (allUpper)
            {
                if (lowerFirst)
                {
                    name = name.Substring(0, 1).ToLower() + name.Substring(1);
                }
                return name;
            }
        }
        return CamelCaseResolver.GetResolvedPropertyName(name);
    }

    /// <summary>
    /// Null or empty input is returned unchanged; otherwise only the first character is uppercased,
    /// using the current culture, so "fooBar" gives "FooBar".
    /// </summary>
    public static string ToPascalCase(string name)
    {
        if (string.IsNullOrEmpty(name) || name.Length <= 0)
        {
            return name;
        }
        return name.Substring(0, 1).ToUpper() + name.Substring(1);
    }

    /// <summary>
    /// Both namespaces must be non-null; a type in the global namespace throws
    /// NullReferenceException. Each namespace is split into nodes linked by parent and next-sibling
    /// pointers. The nodes are matched segment by segment from the start until the first
    /// difference, and each matched source node gets the following target node as its first child.
    /// The output depends on where matching stopped.
    /// </summary>
    public static string GetRelativeNamespacePath(Type source, Type target, TextReplacer replacer)
    {
        if (source.Namespace == null)
        {
            throw new NullReferenceException();
        }
        if (target.Namespace == null)
        {
            throw new NullReferenceException();
        }
        string[] sourceSegments = source.Namespace.Split(new string[] { StringTable.Get(1874128287) }, StringSplitOptions.None);
        NamespaceNode[] sourceNodes = sourceSegments.Select(segment => new NamespaceNode(segment)).ToArray();
        for (int i = 1; i < sourceNodes.Length; i++)
        {
            sourceNodes[i].SetParent(sourceNodes[i - 1]);
            sourceNodes[i - 1].SetNextSibling(sourceNodes[i]);
        }
        string[] targetSegments = target.Namespace.Split(new string[] { StringTable.Get(1874128287) }, StringSplitOptions.None);
        NamespaceNode[] targetNodes = targetSegments.Select(segment => new NamespaceNode(segment)).ToArray();
        for (int i = 1; i < targetNodes.Length; i++)
        {
            targetNodes[i].SetParent(targetNodes[i - 1]);
            targetNodes[i - 1].SetNextSibling(targetNodes[i]);
        }
        // Matching stops at the first mismatch, so the last source node is matched only when the
        // whole source namespace is a prefix of the target.
        int count = Math.Min(sourceNodes.Length, targetNodes.Length);
        for (int i = 0; i < count; i++)
        {
            if (!sourceNodes[i].MatchSegment(targetNodes[i]))
            {
                break;
            }
        }
        NamespaceNode last = sourceNodes.Last();
        var builder = new StringBuilder();
        // Identical namespaces: the output is only the split separator entry.
        if (last.IsMatched() && targetNodes.Length == sourceNodes.Length)
        {
            builder.Append(StringTable.Get(1874128287));
        }
        else if (last.IsMatched() && targetNodes.Length > sourceNodes.Length)
        {
            // The source is a prefix of the target. After a leading table entry, the extra target
            // segments follow from the last source node's first child. Example: source segments A,
            // B and target A, B, C, D append "c" and "d", each followed by the separator.
            builder.Append(StringTable.Get(1874159287));
            for (NamespaceNode node = last.GetFirstChild(); node != null; node = node.GetNextSibling())
            {
                builder.Append(ToCamelCaseSegment(node.GetName(), false) + StringTable.Get(1874119644));
            }
        }
        else
        {
            // Otherwise the walk goes from the last source segment back toward the root, appending
            // one table entry for each unmatched segment above index 0. Example: for source A, B,
            // C against target A, D, segments C and B each add the entry, and then A (matched,
            // first child D) ends the walk.
            for (int index = sourceNodes.Length - 1; index >= 0; index--)
            {
                if (index > 0 && !sourceNodes[index].IsMatched())
                {
                    builder.Append(StringTable.Get(1874164430));
                }
                else
                {
                    // At the deepest matched segment, BuildPath gives that segment's name followed
                    // by the remaining target segments. If replacer.StartsWithKey is false for
                    // that path, only the target segments after it are appended; in the example
                    // above that is "d".
                    if (sourceNodes[index].IsMatched() && !replacer.StartsWithKey(sourceNodes[index].BuildPath(null)))
                    {
                        for (NamespaceNode node = sourceNodes[index].GetFirstChild(); node != null; node = node.GetNextSibling())
                        {
                            builder.Append(ToCamelCaseSegment(node.GetName(), false) + StringTable.Get(1874119644));
                        }
                        break;
                    }
                    // Otherwise the full target namespace is appended and the walk ends.
                    builder.Append(StringTable.Get(1874164430));
                    // Also reached at index 0 when the first segments already differ, so there is
                    // no common prefix.
                    foreach (NamespaceNode node in targetNodes)
                    {
                        builder.Append(ToCamelCaseSegment(node.GetName(), false) + StringTable.Get(1874119644));
                    }
                    break;
                }
            }
        }
        // Removes the separator that the last appended segment leaves behind.
        return TrimTrailingSeparator(builder.ToString());
    }

    /// <summary>
    /// Camel-cases every namespace segment with ToCamelCaseSegment and joins the segments with the
    /// table separator, with none after the last. For example, segments Foo and BarBaz give "foo"
    /// and "barBaz". A null namespace throws NullReferenceException.
    /// </summary>
    public static string GetNamespacePath(Type type)
    {
        if (type.Namespace == null)
        {
            throw new NullReferenceException();
        }
        string[] segments = type.Namespace.Split(new string[] { StringTable.Get(1874128287) }, StringSplitOptions.None);
        NamespaceNode[] nodes = segments.Select(segment => new NamespaceNode(segment)).ToArray();
        var builder = new StringBuilder();
        for (int i = 0; i < nodes.Length; i++)
        {
            builder.Append(ToCamelCaseSegment(nodes[i].GetName(), false));
            if (i < nodes.Length - 1)
            {
                builder.Append(StringTable.Get(1874119644));
            }
        }
        return TrimTrailingSeparator(builder.ToString());
    }

    /// <summary>
    /// Drops exactly one trailing character when the path ends with either of the two table
    /// entries; any other path is returned as is.
    /// </summary>
    private static string TrimTrailingSeparator(string path)
    {
        string result = path;
        if (result.EndsWith(StringTable.Get(1874119644)) || result.EndsWith(StringTable.Get(1874120385)))
        {
            result = result.Substring(0, result.Length - 1);
        }
        return result;
    }

    /// <summary>
    /// Enums are tested before the numeric check for the same reason as in CreateContract. Int64,
    /// UInt64 and Identifier2 share one entry, other numbers use another, and bool has its own. Any
    /// other type, reference or value, is compared by its lowercase invariant Name against one
    /// entry, and everything else gets a default entry.
    /// </summary>
    public static string GetSchemaTypeName(Type type)
    {
        if (type.IsValueType)
        {
            if (type.IsEnum)
            {
                return GetEnumTypeName(type);
            }
            if (IsNumericType(type))
            {
                if (IsLongType(type))
                {
                    return StringTable.Get(1874164420);
                }
                return StringTable.Get(1874084245);
            }
            if (type == typeof(bool))
            {
                return StringTable.Get(1874165304);
            }
            if (type == typeof(Identifier2))
            {
                return StringTable.Get(1874164420);
            }
        }
        if (type.Name.ToLowerInvariant() == StringTable.Get(1874160086))
        {
            return StringTable.Get(1874164474);
        }
        return StringTable.Get(1874186234);
    }

    /// <summary>
    /// int becomes int?, while reference types and an existing Nullable&lt;T&gt; come back
    /// unchanged, so the wrap never nests.
    /// </summary>
    private static Type ToNullableType(Type type)
    {
        if (!type.IsValueType || IsNullableType(type))
        {
            return type;
        }
        return typeof(Nullable<>).MakeGenericType(new Type[] { type });
    }

    /// <summary>
    /// An enum that defines a member with value 0 gets the same name as a non-64-bit number;
    /// otherwise its EnumNode name is wrapped between two table entries.
    /// </summary>
    private static string GetEnumTypeName(Type type)
    {
        if (type.IsEnumDefined(0))
        {
            return StringTable.Get(1874084245);
        }
        return StringTable.Get(1874164465) + CreateContract(type, NameStyle.TypeArgument).GetName() + StringTable.Get(1874164453);
    }

    /// <summary>
    /// Long types are accepted first; char, bool, DateTime and Object codes reach the default case
    /// and return false.
    /// </summary>
    private static bool IsNumericType(Type type)
    {
        if (IsLongType(type))
        {
            return true;
        }
        switch (Type.GetTypeCode(type))
        {
            case TypeCode.SByte:
            case TypeCode.Byte:
            case TypeCode.Int16:
            case TypeCode.UInt16:
            case TypeCode.Int32:
            case TypeCode.UInt32:
            case TypeCode.Single:
            case TypeCode.Double:
            case TypeCode.Decimal:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Also true for enums backed by long or ulong, since GetTypeCode returns the underlying code.
    /// </summary>
    public static bool IsLongType(Type type)
    {
        TypeCode typeCode = Type.GetTypeCode(type);
        return typeCode == TypeCode.Int64 || typeCode == TypeCode.UInt64;
    }

    /// <summary>
    /// One segment of a split namespace. Next-sibling links a segment to the one after it in its
    /// own namespace. After MatchSegment, first child links a source segment to the target segment
    /// that follows it, so a path can cross from the source chain into the target chain.
    /// </summary>
    private sealed class NamespaceNode
    {
        private readonly string name;
        private NamespaceNode parent;
        private NamespaceNode nextSibling;
        private bool matched;
        private NamespaceNode firstChild;

        public NamespaceNode(string name)
        {
            this.name = name;
        }

        public string GetName()
        {
            return name;
        }

        public NamespaceNode GetParent()
        {
            return parent;
        }

        public void SetParent(NamespaceNode value)
        {
            parent = value;
        }

        public NamespaceNode GetNextSibling()
        {
            return nextSibling;
        }

        public void SetNextSibling(NamespaceNode value)
        {
            nextSibling = value;
        }

        public bool IsMatched()
        {
            return matched;
        }

        public void SetMatched(bool value)
        {
            matched = value;
        }

        public NamespaceNode GetFirstChild()
        {
            return firstChild;
        }

        public void SetFirstChild(NamespaceNode value)
        {
            firstChild = value;
        }

        /// <summary>
        /// Names are compared with the invariant culture. On a match, this node records the other
        /// node's next sibling as its first child and is marked matched. Target nodes are only ever
        /// passed in as the argument, so they never get a first child.
        /// </summary>
        public bool MatchSegment(NamespaceNode other)
        {
            if (!GetName().Equals(other.GetName(), StringComparison.InvariantCulture))
            {
                return false;
            }
            SetFirstChild(other.GetNextSibling());
            SetMatched(true);
            return true;
        }

        /// <summary>
        /// Recursive: appends this segment camel-cased, then continues through the first child if
        /// one is set, otherwise through the next sibling, with the separator between segments. The
        /// shared builder collects the whole chain, and each level returns its text.
        /// </summary>
        public string BuildPath(StringBuilder builder)
        {
            if (builder == null)
            {
                builder = new StringBuilder();
            }
            builder.Append(ToCamelCaseSegment(GetName(), false));
            if (GetFirstChild() != null)
            {
                builder.Append(StringTable.Get(1874119644));
                GetFirstChild().BuildPath(builder);
            }
            else if (GetNextSibling() != null)
            {
                builder.Append(StringTable.Get(1874119644));
                GetNextSibling().BuildPath(builder);
            }
            return builder.ToString();
        }
    }
}
