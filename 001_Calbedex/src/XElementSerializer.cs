/*
 * Converts objects to and from XElement trees by reflection over their public fields and
 * properties. Reading runs through Populate, which hands each member's type, name and current
 * value to ReadMember. The typed readers pull attribute text, apply defaults and wrap parse
 * failures in ValueFormatException, with a location built by BuildElementPath. Writing starts at
 * ToElement or SerializeToString, which walk properties and then fields into WriteValue;
 * WriteValue picks attributes, Unix milliseconds, enum pairs, base64, compact joined lists, nested
 * elements or a null-marker element by type. CreateInstance, ResolveTypeAndValue, TransformValue,
 * WriteBytes and the byte and stream readers are virtual hooks for subclasses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Linq;

public partial class XElementSerializer
{
    /// <summary>
    /// Nullable value types looked up by IsNullableType; membership is by exact Type, so a nullable
    /// type not listed here reports false.
    /// </summary>
    private static readonly HashSet<Type> NullableTypes = new HashSet<Type>
    {
        typeof(bool?),
        typeof(int?),
        typeof(uint?),
        typeof(long?),
        typeof(ulong?),
        typeof(double?),
        typeof(float?),
        typeof(DateTime?),
        typeof(DateTimeOffset?),
        typeof(Float2?),
        typeof(Vec3?),
        typeof(Duration?),
        typeof(Point2D?),
        typeof(Vector3?),
        typeof(Quantity?),
        typeof(EntityId?)
    };

    /// <summary>
    /// Types that WriteValue writes as a single attribute holding value.ToString(), or an empty
    /// string for null. double and float are absent because they are formatted with the invariant
    /// culture further down WriteValue.
    /// </summary>
    private static readonly HashSet<Type> AttributeTypes = new HashSet<Type>
    {
        typeof(int),
        typeof(long),
        typeof(bool),
        typeof(string),
        typeof(uint),
        typeof(Guid),
        typeof(int?),
        typeof(long?),
        typeof(bool?),
        typeof(uint?),
        typeof(Float2),
        typeof(Vec3),
        typeof(Duration),
        typeof(Float2?),
        typeof(Vec3?),
        typeof(Duration?),
        typeof(Point2D),
        typeof(Vector3),
        typeof(Quantity),
        typeof(Point2D?),
        typeof(Vector3?),
        typeof(Quantity?),
        typeof(Identifier),
        typeof(EntityId),
        typeof(EntityId?)
    };

    private readonly bool writeCompactLists = true;

    /// <summary>
    /// DBNull serves as the "no current value" marker passed to ReadMember by GetMemberValue and
    /// ReadItems, so it stays distinct from a real null.
    /// </summary>
    public static object GetDbNullValue()
    {
        return Convert.DBNull;
    }

    #region seek methods that return and throw an exception when xml attribute is not found or value is not a valid one

    /// <summary>
    ///     will find an existing xml element.
    /// </summary>
    public XElement FindElement(XElement parent, string name, bool required)
    {
        XElement element = parent.Element(name);

        // A missing child element with an empty attribute of the same name counts as an explicit
        // absence, so null is returned even when required is true.
        if (element == null)
        {
            if (parent.Attribute(name) != null && parent.Attribute(name).Value == string.Empty)
            {
                return null;
            }
        }

        if (required && element == null)
            throw new ElementMissingException(BuildElementPath(parent, name) + StringResolver.Resolve(539553991));

        return element;
    }

    /// <summary>
    /// Returns defaultValue only when the attribute is missing; an attribute that exists but is
    /// empty returns "", not the default.
    /// </summary>
    public string GetAttributeValue(XElement element, string name, string defaultValue)
    {
        XAttribute attribute = GetAttribute(element, name, false);

        if (attribute == null)
        {
            return defaultValue;
        }

        return attribute.Value;
    }

    public string GetRequiredAttributeValue(XElement element, string name)
    {
        return GetAttribute(element, name, true).Value;
    }

    /// <summary>
    /// With a default, a missing attribute yields the default's own text, which is parsed back.
    /// Without one, a missing attribute throws ElementMissingException. Only FormatException is
    /// rewrapped; overflow and missing-attribute exceptions propagate unchanged.
    /// </summary>
    public long ReadLong(XElement element, string name, long? defaultValue)
    {
        try
        {
            string text = defaultValue.HasValue
                ? GetAttributeValue(element, name, defaultValue.Value.ToString())
                : GetRequiredAttributeValue(element, name);
            return long.Parse(text);
        }
        catch (FormatException ex)
        {
            throw new ValueFormatException(BuildElementPath(element, name) + StringResolver.Resolve(539601613) + ex.Message);
        }
    }

    public int ReadInt(XElement element, string name, int? defaultValue)
    {
        try
        {
            string text = defaultValue.HasValue
                ? GetAttributeValue(element, name, defaultValue.Value.ToString())
                : GetRequiredAttributeValue(element, name);
            return int.Parse(text);
        }
        catch (FormatException ex)
        {
            throw new ValueFormatException(BuildElementPath(element, name) + StringResolver.Resolve(539601613) + ex.Message);
        }
    }

    public long ReadLongWithDefault(XElement element, string name, long? defaultValue)
    {
        try
        {
            string text = defaultValue.HasValue
                ? GetAttributeValue(element, name, defaultValue.Value.ToString())
                : GetRequiredAttributeValue(element, name);
            return long.Parse(text);
        }
        catch (FormatException ex)
        {
            throw new ValueFormatException(BuildElementPath(element, name) + StringResolver.Resolve(539601613) + ex.Message);
        }
    }

    /// <summary>
    /// The attribute itself must exist; only its text may be empty.
    /// </summary>
    public int? ReadOptionalInt(XElement element, string name)
    {
        try
        {
            string text = GetRequiredAttributeValue(element, name);
            // An empty value is treated as absent; any other text is parsed, so a real 0 reads as 0.
            return string.IsNullOrEmpty(text) ? (int?)null : int.Parse(text);
        }
        catch (FormatException ex)
        {
            throw new ValueFormatException(BuildElementPath(element, name) + StringResolver.Resolve(539601613) + ex.Message);
        }
    }

    /// <summary>
    /// Text such as "-1" parses but overflows uint, raising OverflowException, which this catch
    /// block does not rewrap.
    /// </summary>
    public uint ReadUInt(XElement element, string name, uint? defaultValue)
    {
        try
        {
            string text = defaultValue.HasValue
                ? GetAttributeValue(element, name, defaultValue.Value.ToString())
                : GetRequiredAttributeValue(element, name);
            return uint.Parse(text);
        }
        catch (FormatException ex)
        {
            throw new ValueFormatException(BuildElementPath(element, name) + StringResolver.Resolve(539601613) + ex.Message);
        }
    }

    /// <summary>
    /// Four outcomes: a missing attribute returns defaultValue; empty text returns null; "0"
    /// returns null; any other number is read as milliseconds after the Unix epoch in UTC. For
    /// example, "1500" gives the epoch plus 1.5 seconds with Kind Utc.
    /// </summary>
    public DateTime? ReadOptionalUnixDate(XElement element, string name, DateTime? defaultValue)
    {
        XAttribute attribute = GetAttribute(element, name, false);
        if (attribute == null)
        {
            return defaultValue;
        }

        if (attribute.Value == string.Empty)
        {
            return null;
        }

        long milliseconds = ReadLong(element, name, null);
        if (milliseconds == 0L)
        {
            return null;
        }

        return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(milliseconds);
    }

    /// <summary>
    /// Passing a null default means a missing attribute, empty text and "0" all reach the throw
    /// below.
    /// </summary>
    public DateTime ReadUnixDate(XElement element, string name)
    {
        DateTime? value = ReadOptionalUnixDate(element, name, null);
        if (!value.HasValue)
            throw new ValueFormatException(BuildElementPath(element, name) + StringResolver.Resolve(539553847));

        return value.Value;
    }

    /// <summary>
    /// Both the default's text and the parse use the invariant culture, so "1.5" reads as one and a
    /// half whatever the machine's locale.
    /// </summary>
    public double ReadDouble(XElement element, string name, double? defaultValue)
    {
        try
        {
            string text = defaultValue.HasValue
                ? GetAttributeValue(element, name, defaultValue.Value.ToString(CultureInfo.InvariantCulture))
                : GetRequiredAttributeValue(element, name);
            return double.Parse(text, CultureInfo.InvariantCulture);
        }
        catch (FormatException ex)
        {
            throw new ValueFormatException(BuildElementPath(element, name) + StringResolver.Resolve(539601613) + ex.Message);
        }
    }

    /// <summary>
    /// Absence is signalled here by the text "NaN", which parses to NaN and becomes null. Empty
    /// text does not parse and is reported as a ValueFormatException.
    /// </summary>
    public double? ReadOptionalDouble(XElement element, string name)
    {
        try
        {
            double value = double.Parse(GetRequiredAttributeValue(element, name), CultureInfo.InvariantCulture);
            return double.IsNaN(value) ? (double?)null : value;
        }
        catch (FormatException ex)
        {
            throw new ValueFormatException(BuildElementPath(element, name) + StringResolver.Resolve(539601613) + ex.Message);
        }
    }

    /// <summary>
    /// The attribute is required; empty text yields null. Otherwise ReadBool reads the same
    /// attribute again with no default.
    /// </summary>
    public bool? ReadOptionalBool(XElement element, string name)
    {
        if (string.IsNullOrEmpty(GetRequiredAttributeValue(element, name)))
        {
            return null;
        }

        return ReadBool(element, name, null);
    }

    /// <summary>
    /// Matching is case-insensitive through ToLower. "TRUE" becomes "true" and returns true, and a
    /// default's "False" becomes "false". Besides the resolved tokens, any other text, including
    /// empty text, throws ValueFormatException.
    /// </summary>
    public bool ReadBool(XElement element, string name, bool? defaultValue)
    {
        string text = defaultValue.HasValue
            ? GetAttributeValue(element, name, defaultValue.Value.ToString())
            : GetRequiredAttributeValue(element, name);

        if (text != null)
        {
            text = text.ToLower();
        }

        if (text == StringResolver.Resolve(539619973) || text == bool.TrueString.ToLower())
        {
            return true;
        }

        if (text == StringResolver.Resolve(539619734) || text == bool.FalseString.ToLower())
        {
            return false;
        }

        throw new ValueFormatException(BuildElementPath(element, name) + StringResolver.Resolve(539553821));
    }

    /// <summary>
    /// Accepts both the plain name form and the number-and-name form that WriteValue writes; see
    /// ParseEnumValue.
    /// </summary>
    public T ReadEnum<T>(XElement element, string name)
    {
        string text = GetRequiredAttributeValue(element, name);
        return (T)ParseEnumValue(typeof(T), text);
    }

    /// <summary>
    /// The attribute is required only when no default is given. Empty text means null, and the
    /// resolved marker means a zero-length array, the form WriteBytes uses for empty input. Every
    /// other value is base64-decoded, and any exception, not only FormatException, is rewrapped.
    /// </summary>
    public virtual byte[] ReadBase64Bytes(XElement element, string name, byte[] defaultValue)
    {
        XAttribute attribute = GetAttribute(element, name, defaultValue == null);
        if (attribute == null)
        {
            return defaultValue;
        }

        try
        {
            if (attribute.Value == string.Empty)
            {
                return null;
            }

            if (attribute.Value == StringResolver.Resolve(539553915))
            {
                return new byte[0];
            }

            return Convert.FromBase64String(attribute.Value);
        }
        catch (Exception ex)
        {
            throw new ValueFormatException(BuildElementPath(element, name) + StringResolver.Resolve(539601613) + ex.Message);
        }
    }

    /// <summary>
    /// Passing a null default makes the attribute required, so a missing attribute throws.
    /// defaultValue comes back only when the attribute is empty, and the zero-length marker gives
    /// an empty MemoryStream.
    /// </summary>
    public virtual Stream ReadStream(XElement element, string name, Stream defaultValue)
    {
        byte[] bytes = ReadBase64Bytes(element, name, null);
        if (bytes == null)
        {
            return defaultValue;
        }

        return new MemoryStream(bytes);
    }

    /// <summary>
    /// Reads a required attribute through a caller-supplied parser and rewraps any exception the
    /// parser throws, with the element path attached.
    /// </summary>
    private T ReadParsed<T>(XElement element, string name, Func<string, T> parse)
    {
        try
        {
            return parse(GetRequiredAttributeValue(element, name));
        }
        catch (Exception ex)
        {
            throw new ValueFormatException(BuildElementPath(element, name) + StringResolver.Resolve(539601613) + ex.Message);
        }
    }

    #endregion

    /// <summary>
    /// For a root element, the result is a formatted string of the element's name and the attribute
    /// name. Otherwise ancestor names are prepended with the resolved separator, stopping before
    /// the root. For &lt;a&gt;&lt;b&gt;&lt;c/&gt;&lt;/b&gt;&lt;/a&gt;, element c and name "x", the
    /// result is b, c, x joined by that separator, without "a".
    /// </summary>
    protected static string BuildElementPath(XElement element, string name)
    {
        if (element.Parent == null)
        {
            return string.Format(StringResolver.Resolve(539594154), element.Name, name);
        }

        string path = name;
        for (; element.Parent != null; element = element.Parent)
        {
            path = element.Name + StringResolver.Resolve(539598418) + path;
        }

        return path;
    }

    /// <summary>
    /// A missing required attribute throws ElementMissingException whose message is only the path.
    /// </summary>
    protected static XAttribute GetAttribute(XElement element, string name, bool required)
    {
        XAttribute attribute = element.Attribute(name);
        if (required && attribute == null)
        {
            throw new ElementMissingException(BuildElementPath(element, name));
        }

        return attribute;
    }

    /// <summary>
    /// Identity hook: returns the value unchanged unless a subclass overrides it.
    /// </summary>
    public virtual object TransformValue(Type type, object value)
    {
        return value;
    }

    protected static bool IsNullableType(Type type)
    {
        return NullableTypes.Contains(type);
    }

    /// <summary>
    /// Null or whitespace text gives an empty list. Otherwise items are split on single spaces and
    /// parsed with the invariant culture, so two adjacent spaces pass an empty item to parse.
    /// asArray selects a T[] or a List&lt;T&gt;, both returned as IList&lt;T&gt;.
    /// </summary>
    private static IList<T> ParseList<T>(string text, Func<string, CultureInfo, T> parse, bool asArray)
    {
        IEnumerable<T> items;
        if (string.IsNullOrWhiteSpace(text))
        {
            items = new List<T>();
        }
        else
        {
            items = text.Split(' ').Select(item => parse(item, CultureInfo.InvariantCulture));
        }

        if (asArray)
        {
            return items.ToArray();
        }

        return items.ToList();
    }

    private object ReadComplexValue(Type type, string name, XElement parent, string ownerTypeName, bool optional, IEmbeddedResourceReader reader)
    {
        // The element is required unless optional is set. An absent element, or one carrying the
        // null-marker attribute that WriteValue adds for null arrays and references, yields null.
        XElement element = FindElement(parent, name, !optional);
        if (element == null ||
            element.Attribute(StringResolver.Resolve(539553862)) != null &&
            element.Attribute(StringResolver.Resolve(539553862)).Value.ToLower() == StringResolver.Resolve(539584584))
        {
            return null;
        }

        // Arrays are created with a length equal to the number of child elements. ReadItems yields
        // exactly one item per child, so the fill index below stays in bounds.
        object instance = type.IsArray
            ? CreateInstance(type, new object[] { element.Elements().Count() })
            : CreateInstance(type, Array.Empty<object>());
        if (instance == null)
        {
            throw new ValueFormatException(StringResolver.Resolve(539555772) + type + StringResolver.Resolve(539569355) + ownerTypeName);
        }

        // Arrays are filled by index and List<T> by Add. Any other type is populated member by
        // member from this element, recursively.
        if (type.IsArray)
        {
            Type itemType = type.GetElementType();
            IList array = (IList)instance;
            int index = 0;
            foreach (object item in ReadItems(element.Elements(), itemType, name, reader))
            {
                array[index] = item;
                index++;
            }
        }
        else if (TypeExtensions.IsGenericInstance(type) && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            Type itemType = TypeExtensions.GetFirstGenericArgument(type);
            IList list = (IList)instance;
            foreach (object item in ReadItems(element.Elements(), itemType, name, reader))
            {
                list.Add(item);
            }
        }
        else
        {
            Populate(element, instance, type, reader);
        }

        return instance;
    }

    /// <summary>
    /// Lazy iterator: each item is created only as the caller enumerates. Reference-class items
    /// other than string are constructed and populated from their child element. Every other item
    /// goes through ReadMember with the resolved value name, DBNull as current value and the child
    /// as parent. The list's name fills the slot where Populate passes the owner type name.
    /// </summary>
    private IEnumerable<object> ReadItems(IEnumerable<XElement> elements, Type itemType, string name, IEmbeddedResourceReader reader)
    {
        foreach (XElement element in elements)
        {
            if (TypeExtensions.IsReferenceClass(itemType) && itemType != typeof(string))
            {
                object item = CreateInstance(itemType, Array.Empty<object>());
                Populate(element, item, itemType, reader);
                yield return item;
            }
            else
            {
                yield return ReadMember(itemType, StringResolver.Resolve(539594455), GetDbNullValue(), element, name, reader);
            }
        }
    }

    /// <summary>
    /// When the resolved marker appears after the first character, the text is split on ':'. For
    /// parts "2" and "Green", the name is used if the enum defines it; if not, the number 2 is
    /// used. IsDefined is case-sensitive, so "2:green" falls back to the number even though
    /// Enum.Parse ignores case. Text without the marker goes straight to Enum.Parse, which ignores
    /// case.
    /// </summary>
    protected object ParseEnumValue(Type type, string text)
    {
        if (text.IndexOf(StringResolver.Resolve(539577275)) > 0)
        {
            string[] parts = text.Split(':');
            if (Enum.IsDefined(type, parts[1]))
            {
                return Enum.Parse(type, parts[1], true);
            }

            return Enum.ToObject(type, int.Parse(parts[0]));
        }

        return Enum.Parse(type, text, true);
    }

    /// <summary>
    /// Starts at DBNull and reads the member's current value only when the member carries a
    /// DataMemberAttribute whose IsRequired is false. Members without the attribute, or marked
    /// IsRequired, report DBNull to ReadMember.
    /// </summary>
    protected object GetMemberValue(MemberInfo member, object target)
    {
        object value = GetDbNullValue();
        foreach (object attribute in member.GetCustomAttributes(typeof(DataMemberAttribute), true))
        {
            if (!((DataMemberAttribute)attribute).IsRequired)
            {
                value = member is FieldInfo
                    ? ((FieldInfo)member).GetValue(target)
                    : ((PropertyInfo)member).GetValue(target, null);
            }
        }

        return value;
    }

    /// <summary>
    /// Uses the runtime type of target, so members declared on a derived type are included.
    /// </summary>
    public void Populate(XElement element, object target, IEmbeddedResourceReader reader)
    {
        Populate(element, target, target.GetType(), reader);
    }

    /// <summary>
    /// Fields are assigned before properties. Members whose type's FullName matches the resolved
    /// name are skipped, the same type that makes WriteValue return false. Properties need both a
    /// getter and a setter, because GetMemberValue reads the current value before the new one is
    /// assigned.
    /// </summary>
    public void Populate(XElement element, object target, Type type, IEmbeddedResourceReader reader)
    {
        foreach (FieldInfo field in TypeExtensions.GetPublicInstanceFields(type))
        {
            if (field.FieldType.FullName == StringResolver.Resolve(539555747))
            {
                continue;
            }

            field.SetValue(target, ReadMember(field.FieldType, field.Name, GetMemberValue(field, target), element, type.ToString(), reader));
        }

        foreach (PropertyInfo property in TypeExtensions.GetPublicInstanceProperties(type))
        {
            if (property.CanWrite && property.CanRead && property.PropertyType.FullName != StringResolver.Resolve(539555747))
            {
                property.SetValue(target, ReadMember(property.PropertyType, property.Name, GetMemberValue(property, target), element, type.ToString(), reader), null);
            }
        }
    }

    /// <summary>
    /// The new() constraint is not used for construction; the virtual CreateInstance is, so
    /// overrides apply. No embedded-resource reader is passed on.
    /// </summary>
    public T CreateFromElement<T>(XElement element) where T : new()
    {
        T result = (T)CreateInstance(typeof(T), Array.Empty<object>());
        Populate(element, result, typeof(T), null);
        return result;
    }

    /// <summary>
    /// The StreamReader is not disposed here, so the caller keeps ownership of the stream and must
    /// close it. The reader picks the encoding from a byte-order mark, or defaults to UTF-8.
    /// </summary>
    public static XElement LoadFromStream(Stream stream)
    {
        return LoadFromReader(new StreamReader(stream));
    }

    private static XElement LoadFromReader(TextReader textReader)
    {
        // CheckCharacters is off so input with characters invalid in XML still loads; DTDs are
        // ignored and the null resolver stops external entities from being fetched.
        XmlReaderSettings settings = new XmlReaderSettings
        {
            CheckCharacters = false,
            DtdProcessing = DtdProcessing.Ignore,
            XmlResolver = null
        };
        // Disposing the XmlReader leaves textReader open, because CloseInput keeps its default of
        // false. XElement.Load returns the document's root element.
        using (XmlReader reader = XmlReader.Create(textReader, settings))
        {
            return XElement.Load(reader);
        }
    }

    /// <summary>
    /// args go to the constructor. For an array type, a single int argument gives the length, as
    /// ReadComplexValue relies on.
    /// </summary>
    public virtual object CreateInstance(Type type, object[] args)
    {
        return Activator.CreateInstance(type, args);
    }

    /// <summary>
    /// No-op hook, called by WriteValue after an object-typed value is narrowed to its runtime type
    /// and before the type dispatch; overrides may replace either.
    /// </summary>
    public virtual void ResolveTypeAndValue(ref Type type, ref object value)
    {
    }

    protected virtual void WriteBytes(XElement element, string name, byte[] bytes)
    {
        // An empty array cannot be written as an empty attribute, because ReadBase64Bytes reads
        // empty text as null; the marker keeps zero-length distinct from null.
        string text = bytes.Length == 0 ? StringResolver.Resolve(539553915) : Convert.ToBase64String(bytes);
        element.SetAttributeValue(name, text);
    }

    /// <summary>
    /// Each item becomes a child element with the resolved item name. Reference-class items, other
    /// than string and the two date types, are written whole by ToElement. Every other item gets an
    /// empty child, with the value written by WriteValue under the resolved value name. Returns
    /// true regardless of the items.
    /// </summary>
    public bool WriteList(Type listType, object list, XElement element, Type ownerType)
    {
        Type itemType = listType.IsArray ? listType.GetElementType() : TypeExtensions.GetFirstGenericArgument(listType);
        foreach (object item in (IList)list)
        {
            if (TypeExtensions.IsReferenceClass(itemType) && itemType != typeof(string) && itemType != typeof(DateTime) && itemType != typeof(DateTimeOffset))
            {
                element.Add(ToElement(item, StringResolver.Resolve(539555820)));
                continue;
            }

            XElement child = new XElement(StringResolver.Resolve(539555820));
            element.Add(child);
            WriteValue(itemType, StringResolver.Resolve(539594455), item, child, ownerType);
        }

        return true;
    }

    /// <summary>
    /// Returns false only for the skipped type, and true for everything else. ToElement uses this
    /// result to tell whether a type wrote anything. The branches are checked in order, so a type
    /// in AttributeTypes never reaches the later cases.
    /// </summary>
    public bool WriteValue(Type type, string name, object value, XElement element, Type ownerType)
    {
        if (type.FullName == StringResolver.Resolve(539555747))
        {
            return false;
        }

        // Members declared as object take their runtime type, so a boxed int is found in
        // AttributeTypes rather than treated as a reference.
        if (type == typeof(object) && value != null)
        {
            type = value.GetType();
        }

        ResolveTypeAndValue(ref type, ref value);

        if (AttributeTypes.Contains(type))
        {
            element.SetAttributeValue(name, value == null ? string.Empty : value.ToString());
        }
        else if (type == typeof(double) || type == typeof(double?))
        {
            element.SetAttributeValue(name, value != null ? ((double)value).ToString(CultureInfo.InvariantCulture) : string.Empty);
        }
        else if (type == typeof(float) || type == typeof(float?))
        {
            element.SetAttributeValue(name, value != null ? ((float)value).ToString(CultureInfo.InvariantCulture) : string.Empty);
        }
        else if (type == typeof(DateTime?) || type == typeof(DateTime))
        {
            string text;
            if (value != null)
            {
                // Subtract ignores DateTimeKind, so a local time is measured as though its ticks
                // were UTC. The cast truncates fractions: the epoch plus 1.5 seconds writes
                // "1500", which ReadOptionalUnixDate reads back.
                TimeSpan sinceEpoch = ((DateTime)value).Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc));
                text = ((long)sinceEpoch.TotalMilliseconds).ToString();
            }
            else
            {
                text = string.Empty;
            }

            element.SetAttributeValue(name, text);
        }
        else if (TypeExtensions.IsEnumType(type))
        {
            // Writes the integer value, the resolved marker, then the name. For Green = 2 that
            // gives "2", the marker, then "Green", which ParseEnumValue splits back apart.
            element.SetAttributeValue(name, ((int)value).ToString() + StringResolver.Resolve(539577275) + value);
        }
        else if (type == typeof(byte[]))
        {
            if (value == null)
            {
                element.SetAttributeValue(name, string.Empty);
            }
            else
            {
                WriteBytes(element, name, (byte[])value);
            }
        }
        else
        {
            // A null array or reference becomes a child element carrying the null-marker
            // attribute, which ReadComplexValue turns back into null.
            if ((type.IsArray || TypeExtensions.IsReferenceClass(type)) && value == null)
            {
                XElement nilElement = new XElement(name);
                nilElement.SetAttributeValue(StringResolver.Resolve(539553862), StringResolver.Resolve(539584584));
                element.Add(nilElement);
                return true;
            }

            if (TypeExtensions.IsReferenceClass(type))
            {
                bool written = false;
                // int, float, double and EntityId lists and arrays are written as one attribute
                // joined by the resolved separator; other item types fall through to child
                // elements.
                if (writeCompactLists)
                {
                    if (type.IsArray || TypeExtensions.IsGenericInstance(type) && type.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        // The IList<T> casts below work for both T[] and List<T>. List<int> {1, 2,
                        // 3} becomes "1", "2", "3" joined by the resolved separator. An empty list
                        // gives "" rather than null, so it still counts as written.
                        Type itemType = type.IsArray ? type.GetElementType() : TypeExtensions.GetFirstGenericArgument(type);
                        string text = null;
                        string separator = StringResolver.Resolve(539593378);
                        if (itemType == typeof(int))
                        {
                            text = value == null ? string.Empty : string.Join(separator, ((IList<int>)value).Select(item => item.ToString(CultureInfo.InvariantCulture)));
                        }
                        else if (itemType == typeof(float))
                        {
                            text = value == null ? string.Empty : string.Join(separator, ((IList<float>)value).Select(item => item.ToString(CultureInfo.InvariantCulture)));
                        }
                        else if (itemType == typeof(double))
                        {
                            text = value == null ? string.Empty : string.Join(separator, ((IList<double>)value).Select(item => item.ToString(CultureInfo.InvariantCulture)));
                        }
                        else if (itemType == typeof(EntityId))
                        {
                            text = value == null ? string.Empty : string.Join(separator, ((IList<EntityId>)value).Select(item => item.ToString()));
                        }

                        if (text != null)
                        {
                            written = true;
                            element.SetAttributeValue(name, text);
                        }
                    }
                }

                // Lists of other item types, and ordinary objects, are nested as a child element
                // named after the member.
                if (!written)
                {
                    element.Add(ToElement(value, name));
                }
            }
            else
            {
                // Value types outside every earlier case end up here; the message names the type
                // and, when known, the owner.
                throw new Exception(StringResolver.Resolve(539555806) + type + StringResolver.Resolve(539569355) + ownerType?.ToString());
            }
        }

        return true;
    }

    public XElement ToElement(object value, string name)
    {
        return ToElement(value, new XElement(name));
    }

    /// <summary>
    /// With no element given, the runtime type's Name minus the resolved substring becomes the
    /// element name. Lists go to WriteList without an owner type. Other objects write properties,
    /// then fields. A property needs only a getter, so read-only ones are written too. Throws when
    /// no member returned true, as for a type with no public members.
    /// </summary>
    public XElement ToElement(object value, XElement element)
    {
        if (element == null)
        {
            element = new XElement(value.GetType().Name.Replace(StringResolver.Resolve(539555640), string.Empty));
        }

        Type type = value.GetType();
        if (type.IsArray || TypeExtensions.IsGenericInstance(type) && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            WriteList(type, value, element, null);
        }
        else
        {
            bool written = false;
            foreach (PropertyInfo property in TypeExtensions.GetPublicInstanceProperties(value.GetType()))
            {
                if (property.CanRead && WriteValue(property.PropertyType, property.Name, property.GetValue(value, null), element, value.GetType()))
                {
                    written = true;
                }
            }

            foreach (FieldInfo field in TypeExtensions.GetPublicInstanceFields(value.GetType()))
            {
                if (WriteValue(field.FieldType, field.Name, field.GetValue(value), element, value.GetType()))
                {
                    written = true;
                }
            }

            if (!written)
            {
                throw new Exception(StringResolver.Resolve(539555632) + value.GetType());
            }
        }

        return element;
    }

    public string SerializeToString(object value, string rootName)
    {
        // A blank rootName passes null, so ToElement names the element after the value's type.
        XElement root = !string.IsNullOrWhiteSpace(rootName) ? new XElement(rootName) : null;
        XElement element = ToElement(value, root);
        using (StringWriter stringWriter = new StringWriter())
        {
            XmlWriterSettings settings = new XmlWriterSettings { CheckCharacters = false };
            // The XmlWriter must be disposed before StringWriter.ToString, or buffered output
            // would be missing. Character checking is off, matching LoadFromReader.
            using (XmlWriter writer = XmlWriter.Create(stringWriter, settings))
            {
                element.WriteTo(writer);
            }

            return stringWriter.ToString();
        }
    }
}
