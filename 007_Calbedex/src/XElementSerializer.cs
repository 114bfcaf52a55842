/*
 * Maps objects to and from XElement trees by reflection. Writing runs Serialize, then
 * WriteElement, then WriteValue for each public property and field. Simple values, enums, dates,
 * byte arrays and short numeric lists go into attributes, while nested objects, list items and
 * null markers become child elements. Reading runs Deserialize, then PopulateObject, which calls
 * jyt for each public field and read-write property, passing the member's current value or DBNull
 * as default; ReadComplexValue and ReadItems rebuild arrays, List<T> and nested objects. The Read
 * helpers look at attributes first and report failures with a path built by DescribePath.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Linq;

public partial class XElementSerializer
{
	/// <summary>
	/// Readonly and always true, so WriteValue always tries to put int, float, double and EntityId
	/// arrays and List&lt;T&gt; values into one attribute before it falls back to a child element.
	/// </summary>
	private readonly bool writeListsAsAttributes = true;

	/// <summary>
	/// Only IsNullableType reads this set, so nullable types that are not listed here are not
	/// reported as nullable.
	/// </summary>
	private static readonly HashSet<Type> nullableTypes = new HashSet<Type>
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
		typeof(Vector3?),
		typeof(na?),
		typeof(Vector2?),
		typeof(Vector32?),
		typeof(MeasurementPlane?),
		typeof(EntityId?)
	};

	/// <summary>
	/// WriteValue writes a value of any of these types as a single attribute holding its ToString()
	/// text, or an empty string for null. Double, float and DateTime are handled by separate
	/// branches with invariant-culture or epoch formatting.
	/// </summary>
	private static readonly HashSet<Type> attributeTypes = new HashSet<Type>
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
		typeof(Vector3),
		typeof(na),
		typeof(Float2?),
		typeof(Vector3?),
		typeof(na?),
		typeof(Vector2),
		typeof(Vector32),
		typeof(MeasurementPlane),
		typeof(Vector2?),
		typeof(Vector32?),
		typeof(MeasurementPlane?),
		typeof(Matrix4),
		typeof(EntityId),
		typeof(EntityId?)
	};

	/// <summary>
	/// DBNull.Value is a real object that is distinct from null. ReadItems and GetMemberValue pass
	/// it to jyt as the default when no member value is taken.
	/// </summary>
	public static object GetNullValue()
	{
		return DBNull.Value;
	}

	/// <summary>
	/// Returns the child element, or null when there is no such child. A missing child under a
	/// required name throws, except when the parent has an attribute of the same name with an empty
	/// value; in that case null is returned even if required.
	/// </summary>
	public XElement GetElement(XElement parent, string name, bool required)
	{
		XElement xElement = parent.Element(name);
		if (xElement == null && parent.Attribute(name) != null && parent.Attribute(name).Value == string.Empty)
		{
			return null;
		}
		if (required && xElement == null)
		{
			throw new MissingParameterException(XElementSerializer.DescribePath(parent, name) + ResourceStringLoader.LookupString(1372472328));
		}
		return xElement;
	}

	public string GetStringValue(XElement parent, string name, string defaultValue, bool required)
	{
		// Attributes win over child elements, so when both exist with the same name, the attribute
		// text is returned.
		XAttribute xAttribute = GetAttribute(parent, name, required: false);
		if (xAttribute != null)
		{
			return xAttribute.Value;
		}
		XElement xElement = parent.Element(name);
		// A child element carrying the looked-up flag attribute that parses as "true" stands for
		// an explicit null, and null is returned in place of the default.
		if (xElement != null && bool.TryParse(xElement.Attribute(ResourceStringLoader.LookupString(1372473336))?.Value, out var result) && result)
		{
			return null;
		}
		// With required set, a non-null default still satisfies the call. So ReadInt64 and similar
		// methods return their default text when the value is absent, and throw
		// MissingParameterException only when there is no default.
		if (required && defaultValue == null)
		{
			throw new MissingParameterException(XElementSerializer.DescribePath(parent, name));
		}
		return defaultValue;
	}

	public long ReadInt64(XElement parent, string name, long? defaultValue)
	{
		long result = 0L;
		try
		{
			// The default is turned into text so it can pass through the same parse as a stored
			// value; for example, a default of 5 with no attribute gives "5" and then 5. Only
			// FormatException is wrapped, so a missing value still surfaces as
			// MissingParameterException.
			result = long.Parse((!defaultValue.HasValue) ? this.GetStringValue(parent, name, null, required: true) : this.GetStringValue(parent, name, defaultValue.Value.ToString(), required: true));
		}
		catch (FormatException ex)
		{
			throw new BindingException(XElementSerializer.DescribePath(parent, name) + ResourceStringLoader.LookupString(1372522377) + ex.Message);
		}
		return result;
	}

	public int ReadInt32(XElement parent, string name, int? defaultValue)
	{
		int result = 0;
		try
		{
			result = int.Parse((!defaultValue.HasValue) ? this.GetStringValue(parent, name, null, required: true) : this.GetStringValue(parent, name, defaultValue.Value.ToString(), required: true));
		}
		catch (FormatException ex)
		{
			throw new BindingException(XElementSerializer.DescribePath(parent, name) + ResourceStringLoader.LookupString(1372522377) + ex.Message);
		}
		return result;
	}

	public long ReadInt64Optional(XElement parent, string name, long? defaultValue)
	{
		long result = 0L;
		try
		{
			result = long.Parse((!defaultValue.HasValue) ? this.GetStringValue(parent, name, null, required: true) : this.GetStringValue(parent, name, defaultValue.Value.ToString(), required: true));
		}
		catch (FormatException ex)
		{
			throw new BindingException(XElementSerializer.DescribePath(parent, name) + ResourceStringLoader.LookupString(1372522377) + ex.Message);
		}
		return result;
	}

	public int? ReadNullableInt32(XElement parent, string name)
	{
		int? result = null;
		try
		{
			string text = GetStringValue(parent, name, null, required: true);
			// An empty value reads as null, and any other text is parsed, so "0" gives 0, "-3"
			// gives -3 and "7" gives 7.
			result = (string.IsNullOrEmpty(text) ? ((int?)null) : new int?(int.Parse(text)));
		}
		catch (FormatException ex)
		{
			throw new BindingException(XElementSerializer.DescribePath(parent, name) + ResourceStringLoader.LookupString(1372522377) + ex.Message);
		}
		return result;
	}

	public uint ReadUInt32(XElement parent, string name, uint? defaultValue)
	{
		uint result = 0u;
		try
		{
			result = uint.Parse((!defaultValue.HasValue) ? this.GetStringValue(parent, name, null, required: true) : this.GetStringValue(parent, name, defaultValue.Value.ToString(), required: true));
		}
		catch (FormatException ex)
		{
			throw new BindingException(XElementSerializer.DescribePath(parent, name) + ResourceStringLoader.LookupString(1372522377) + ex.Message);
		}
		return result;
	}

	public DateTime? ReadUnixDateTime(XElement parent, string name, DateTime? defaultValue)
	{
		// The attribute is looked up here only to pick the case. Absent returns the default, an
		// empty value returns null, and otherwise ReadInt64 reads the same attribute again.
		XAttribute attribute = GetAttribute(parent, name, required: false);
		if (attribute == null)
		{
			return defaultValue;
		}
		if (attribute.Value == string.Empty)
		{
			return null;
		}
		long num = ReadInt64(parent, name, null);
		// Zero is read as null, not as the epoch itself, which matches WriteValue writing an empty
		// string for a null DateTime.
		if (num == 0L)
		{
			return null;
		}
		// The value is taken as milliseconds since 1970-01-01 UTC; for example, 86400000 gives
		// 1970-01-02 00:00 UTC and 1500 gives 00:00:01.5 on 1970-01-01.
		return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(num);
	}

	public DateTime ReadDateTime(XElement parent, string name)
	{
		// The null default means an absent attribute, an empty value or 0 all end in the
		// BindingException below.
		DateTime? result = ReadUnixDateTime(parent, name, null);
		if (!result.HasValue)
		{
			throw new BindingException(XElementSerializer.DescribePath(parent, name) + ResourceStringLoader.LookupString(1372473318));
		}
		return result.Value;
	}

	public double ReadDouble(XElement parent, string name, double? defaultValue)
	{
		double result = 0.0;
		try
		{
			// The default and the stored text both use the invariant culture, so "1.5" reads as
			// 1.5 whatever the current culture's decimal separator is.
			result = double.Parse((!defaultValue.HasValue) ? this.GetStringValue(parent, name, null, required: true) : this.GetStringValue(parent, name, defaultValue.Value.ToString(CultureInfo.InvariantCulture), required: true), CultureInfo.InvariantCulture);
		}
		catch (FormatException ex)
		{
			throw new BindingException(XElementSerializer.DescribePath(parent, name) + ResourceStringLoader.LookupString(1372522377) + ex.Message);
		}
		return result;
	}

	public double? ReadNullableDouble(XElement parent, string name)
	{
		double? result = null;
		try
		{
			double num = double.Parse(GetStringValue(parent, name, null, required: true), CultureInfo.InvariantCulture);
			// NaN text is mapped to null, so the text "NaN" reads back as no value.
			result = ((!double.IsNaN(num)) ? new double?(num) : ((double?)null));
		}
		catch (FormatException ex)
		{
			throw new BindingException(XElementSerializer.DescribePath(parent, name) + ResourceStringLoader.LookupString(1372522377) + ex.Message);
		}
		return result;
	}

	public bool? ReadNullableBoolean(XElement parent, string name)
	{
		// The value is fetched once to test for null or empty, and ReadBoolean then fetches and
		// parses it a second time.
		if (string.IsNullOrEmpty(GetStringValue(parent, name, null, required: true)))
		{
			return null;
		}
		return ReadBoolean(parent, name, null);
	}

	public bool ReadBoolean(XElement parent, string name, bool? defaultValue)
	{
		// defaultValue.ToString() gives "True" or "False", and the lower-casing below turns it
		// into "true" or "false", so it matches the second comparison in each test.
		string text = ((!defaultValue.HasValue) ? this.GetStringValue(parent, name, null, required: true) : this.GetStringValue(parent, name, defaultValue.ToString(), required: true));
		if (text != null)
		{
			text = text.ToLower();
		}
		// Besides "true" and "false", one extra looked-up word is accepted for each result; any
		// other text, including null, throws BindingException.
		if (text == ResourceStringLoader.LookupString(1372567533) || text == bool.TrueString.ToLower())
		{
			return true;
		}
		if (text == ResourceStringLoader.LookupString(1372567509) || text == bool.FalseString.ToLower())
		{
			return false;
		}
		throw new BindingException(XElementSerializer.DescribePath(parent, name) + ResourceStringLoader.LookupString(1372473308));
	}

	public T ReadValue<T>(XElement parent, string name)
	{
		string text = GetStringValue(parent, name, null, required: true);
		// ParseValue only handles enum types, so T must be an enum for this call to succeed.
		return (T)ParseValue(typeof(T), text);
	}

	public virtual byte[] ReadBytes(XElement element, string name, byte[] defaultValue)
	{
		byte[] result = null;
		// Without a default the attribute is required, so a missing attribute throws. With a
		// default, a missing attribute returns that default.
		XAttribute xAttribute = GetAttribute(element, name, defaultValue == null);
		if (xAttribute == null)
		{
			return defaultValue;
		}
		try
		{
			// The three stored forms are: an empty string for null, the looked-up marker for a
			// zero-length array (the same string WriteBytes writes), and otherwise Base64, where
			// "AQID" gives bytes 1, 2, 3.
			if (xAttribute.Value == string.Empty)
			{
				result = null;
			}
			else if (xAttribute.Value == ResourceStringLoader.LookupString(1372473250))
			{
				result = new byte[0];
			}
			else
			{
				result = Convert.FromBase64String(xAttribute.Value);
			}
		}
		catch (Exception ex)
		{
			throw new BindingException(XElementSerializer.DescribePath(element, name) + ResourceStringLoader.LookupString(1372522377) + ex.Message);
		}
		return result;
	}

	public virtual Stream ReadStream(XElement element, string name, Stream defaultValue)
	{
		// Passing a null default makes the attribute required, so defaultValue is returned only
		// when the attribute exists with an empty value.
		byte[] array = this.ReadBytes(element, name, null);
		if (array == null)
		{
			return defaultValue;
		}
		return new MemoryStream(array);
	}

	private T ReadParsed<T>(XElement parent, string name, Func<string, T> parser)
	{
		T result = default(T);
		// Every exception is wrapped, including MissingParameterException from GetStringValue, so
		// callers of this helper only see BindingException.
		try
		{
			result = parser(GetStringValue(parent, name, null, required: true));
		}
		catch (Exception ex)
		{
			throw new BindingException(XElementSerializer.DescribePath(parent, name) + ResourceStringLoader.LookupString(1372522377) + ex.Message);
		}
		return result;
	}

	public static string DescribePath(XElement element, string name)
	{
		// A root element is described by formatting its own name with the member name.
		if (element.Parent == null)
		{
			return string.Format(ResourceStringLoader.LookupString(1372535867), element.Name, name);
		}
		string text = name;
		// The loop prefixes each element name with the looked-up separator and stops once the
		// current element has no parent. So the root's name is left out: for root A, child B,
		// grandchild C and name "x", the result is "B", separator, "C", separator, "x".
		while (element.Parent != null)
		{
			text = ((element.Name?.ToString()) ?? "") + ResourceStringLoader.LookupString(1372527539) + text;
			element = element.Parent;
		}
		return text;
	}

	protected static XAttribute GetAttribute(XElement element, string name, bool required)
	{
		XAttribute xAttribute = element.Attribute(name);
		if (required && xAttribute == null)
		{
			throw new MissingParameterException(XElementSerializer.DescribePath(element, name));
		}
		return xAttribute;
	}

	public virtual object ConvertValue(Type type, object value)
	{
		// Identity by default; it is a virtual hook that subclasses can override.
		return value;
	}

	protected static bool IsNullableType(Type type)
	{
		return nullableTypes.Contains(type);
	}

	private static IList<T> ParseList<T>(string text, Func<string, CultureInfo, T> parser, bool asArray)
	{
		// Null or whitespace gives an empty collection; any other text is split on single spaces
		// and each part parsed with the invariant culture. For example, "1 2 3" with int.Parse
		// gives 1, 2, 3, and asArray then chooses an array over a List<T>.
		IEnumerable<T> enumerable = (string.IsNullOrWhiteSpace(text) ? ((IEnumerable<T>)new List<T>()) : (from part in text.Split(' ')
			select parser(part, CultureInfo.InvariantCulture)));
		if (asArray)
		{
			return enumerable.ToArray();
		}
		return enumerable.ToList();
	}

	private object ReadComplexValue(Type valueType, string name, XElement parent, string ownerName, bool optional, IAttachmentExtractor extractor)
	{
		XElement xElement = GetElement(parent, name, !optional);
		// The element is treated as null when it is missing, or when its flag attribute,
		// lower-cased, equals the looked-up marker; WriteValue writes that marker for null arrays
		// and plain classes.
		if (xElement == null || (xElement.Attribute(ResourceStringLoader.LookupString(1372473336)) != null && xElement.Attribute(ResourceStringLoader.LookupString(1372473336)).Value.ToLower() == ResourceStringLoader.LookupString(1372465011)))
		{
			return null;
		}
		// Arrays are built through CreateInstance with the child-element count as their length, so
		// an element with 3 children gives a 3-slot array that is filled in document order below.
		object obj = ((!valueType.IsArray) ? CreateInstance(valueType, Array.Empty<object>()) : CreateInstance(valueType, new object[] { xElement.Elements().Count() }));
		// CreateInstance is virtual, and this check reports an override that returns null as a
		// BindingException naming the type and owner.
		if (obj == null)
		{
			throw new BindingException(ResourceStringLoader.LookupString(1372473205) + valueType.ToString() + ResourceStringLoader.LookupString(1372580564) + ownerName);
		}
		if (valueType.IsArray)
		{
			Type elementType = valueType.GetElementType();
			IList list = (IList)obj;
			int num = 0;
			{
				foreach (object item in ReadItems(xElement.Elements(), elementType, name, extractor))
				{
					list[num] = item;
					num++;
				}
				return obj;
			}
		}
		// A List<T> is created empty and gets one Add per child element. Any other type is filled
		// member by member from the element.
		if (valueType.HasGenericArguments() && valueType.GetGenericTypeDefinition() == typeof(List<>))
		{
			Type type = valueType.FirstGenericArgument();
			IList list2 = (IList)obj;
			foreach (object item2 in ReadItems(xElement.Elements(), type, name, extractor))
			{
				list2.Add(item2);
			}
			return obj;
		}
		PopulateObject(xElement, obj, valueType, extractor);
		return obj;
	}

	private IEnumerable<object> ReadItems(IEnumerable<XElement> elements, Type itemType, string ownerName, IAttachmentExtractor extractor)
	{
		// Items are produced lazily, one per enumerated element. Plain classes other than string
		// are built and populated from the item element, while other item types are read through
		// jyt under the looked-up value name with DBNull as default.
		foreach (XElement item in elements)
		{
			if (itemType.IsPlainClass() && itemType != typeof(string))
			{
				object obj = CreateInstance(itemType, Array.Empty<object>());
				PopulateObject(item, obj, itemType, extractor);
				yield return obj;
			}
			else
			{
				string name = ResourceStringLoader.LookupString(1372536040);
				object defaultValue = XElementSerializer.GetNullValue();
				string source = ownerName;
				yield return jyt(itemType, name, defaultValue, item, source, extractor);
			}
		}
	}

	protected object ParseValue(Type type, string text)
	{
		// The separator must appear after the first character. Text such as "2:Green" is split on
		// ':', and the name part is used when the enum defines it; otherwise the number 2 is
		// converted. Text without the separator is parsed as a case-insensitive name.
		if (text.IndexOf(ResourceStringLoader.LookupString(1372573787)) > 0)
		{
			string[] array = text.Split(':');
			if (Enum.IsDefined(type, array[1]))
			{
				return Enum.Parse(type, array[1], ignoreCase: true);
			}
			return Enum.ToObject(type, int.Parse(array[0]));
		}
		return Enum.Parse(type, text, ignoreCase: true);
	}

	protected object GetMemberValue(MemberInfo member, object target)
	{
		object result = XElementSerializer.GetNullValue();
		// The result stays DBNull unless the member has a DataMemberAttribute with IsRequired
		// false; only then is the member's current value read and used as the default.
		object[] customAttributes = member.GetCustomAttributes(typeof(DataMemberAttribute), inherit: true);
		for (int i = 0; i < customAttributes.Length; i++)
		{
			if (!((DataMemberAttribute)customAttributes[i]).IsRequired)
			{
				result = ((!(member is FieldInfo)) ? ((PropertyInfo)member).GetValue(target, null) : ((FieldInfo)member).GetValue(target));
			}
		}
		return result;
	}

	public void PopulateObject(XElement element, object target, IAttachmentExtractor extractor)
	{
		PopulateObject(element, target, target.GetType(), extractor);
	}

	public void PopulateObject(XElement element, object target, Type type, IAttachmentExtractor extractor)
	{
		// Fields are bound before properties. Members whose type's full name equals the looked-up
		// string are skipped, the same rule under which WriteValue writes nothing for them.
		foreach (FieldInfo item in type.GetPublicInstanceFields())
		{
			FieldInfo fieldInfo = item;
			if (!(fieldInfo.FieldType.FullName == ResourceStringLoader.LookupString(1372473196)))
			{
				fieldInfo.SetValue(target, jyt(fieldInfo.FieldType, fieldInfo.Name, GetMemberValue(fieldInfo, target), element, type.ToString(), extractor));
			}
		}
		foreach (PropertyInfo propertyInfo in type.GetPublicInstanceProperties())
		{
			// A property must have both a getter and a setter, because its current value is read
			// as the default and the bound value is then written back.
			if (propertyInfo.CanWrite && propertyInfo.CanRead && !(propertyInfo.PropertyType.FullName == ResourceStringLoader.LookupString(1372473196)))
			{
				propertyInfo.SetValue(target, jyt(propertyInfo.PropertyType, propertyInfo.Name, GetMemberValue(propertyInfo, target), element, type.ToString(), extractor), null);
			}
		}
	}

	public T Deserialize<T>(XElement element) where T : new()
	{
		// A null attachment extractor is passed, so this entry point reads only what is in the XML
		// itself.
		T val = (T)CreateInstance(typeof(T), Array.Empty<object>());
		PopulateObject(element, val, typeof(T), null);
		return val;
	}

	public static XElement LoadElement(Stream stream)
	{
		return LoadElement(new StreamReader(stream));
	}

	private static XElement LoadElement(TextReader reader)
	{
		XElement result = null;
		// CheckCharacters off lets invalid XML characters through without an error;
		// DtdProcessing.Ignore and a null XmlResolver keep DTDs from being processed and external
		// resources from being fetched.
		XmlReaderSettings settings = new XmlReaderSettings
		{
			CheckCharacters = false,
			DtdProcessing = DtdProcessing.Ignore,
			XmlResolver = null
		};
		// The reader is disposed once the element is fully loaded, since XElement.Load builds the
		// whole tree in memory.
		using (XmlReader xmlReader = XmlReader.Create(reader, settings))
		{
			result = XElement.Load(xmlReader);
		}
		return result;
	}

	public virtual object CreateInstance(Type type, object[] args)
	{
		// The args are passed to the matching constructor, and ReadComplexValue relies on this to
		// create arrays with a given length.
		return Activator.CreateInstance(type, args);
	}

	/// <summary>
	/// A hook that can change both the type and the value before WriteValue chooses a branch; by
	/// default it does nothing.
	/// </summary>
	public virtual void PrepareValue(ref Type type, ref object value)
	{
	}

	protected virtual void WriteBytes(XElement element, string name, byte[] data)
	{
		// A zero-length array is written as the looked-up marker, not as an empty string, because
		// ReadBytes reads an empty string as null.
		element.SetAttributeValue((XName)name, (data.Length > 0) ? Convert.ToBase64String(data) : ResourceStringLoader.LookupString(1372473250));
	}

	public bool WriteList(Type listType, object list, XElement element, Type ownerType)
	{
		object obj = null;
		// Arrays use their element type and List<T> uses T; the list is walked through the
		// non-generic IList in order.
		Type type = (listType.IsArray ? listType.GetElementType() : listType.FirstGenericArgument());
		foreach (object item in (IList)list)
		{
			obj = item;
			// Plain classes other than string, DateTime and DateTimeOffset become full nested
			// elements. Every other item gets an empty child element whose value attribute, under
			// the same looked-up name that ReadItems reads, is written by WriteValue.
			if (type.IsPlainClass() && type != typeof(string) && type != typeof(DateTime) && type != typeof(DateTimeOffset))
			{
				element.Add(WriteElement(obj, ResourceStringLoader.LookupString(1372473125)));
				continue;
			}
			XElement xElement = new XElement((XName)ResourceStringLoader.LookupString(1372473125));
			element.Add(xElement);
			WriteValue(type, ResourceStringLoader.LookupString(1372536040), obj, xElement, ownerType);
		}
		return true;
	}

	public bool WriteValue(Type type, string memberName, object memberValue, XElement element, Type ownerType)
	{
		string text = type.FullName;
		// Members of this skipped type write nothing and return false; WriteElement counts only
		// true results.
		if (text == ResourceStringLoader.LookupString(1372473196))
		{
			return false;
		}
		// For members declared as object, the runtime type of a non-null value picks the branch,
		// so a boxed int is written as an attribute.
		if (type == typeof(object) && memberValue != null)
		{
			type = memberValue.GetType();
		}
		PrepareValue(ref type, ref memberValue);
		if (attributeTypes.Contains(type))
		{
			element.SetAttributeValue(memberName, (memberValue != null) ? memberValue.ToString() : string.Empty);
		}
		else if (type == typeof(double) || type == typeof(double?))
		{
			XElement xElement = element;
			XName name = memberName;
			text = ((memberValue != null) ? ((double)memberValue).ToString(CultureInfo.InvariantCulture) : string.Empty);
			xElement.SetAttributeValue(name, text);
		}
		else if (type == typeof(float) || type == typeof(float?))
		{
			XElement xElement2 = element;
			XName name2 = memberName;
			text = ((memberValue != null) ? ((float)memberValue).ToString(CultureInfo.InvariantCulture) : string.Empty);
			xElement2.SetAttributeValue(name2, text);
		}
		else if (type == typeof(DateTime?) || type == typeof(DateTime))
		{
			XElement xElement3 = element;
			XName name3 = memberName;
			// A DateTime is written as whole milliseconds since 1970-01-01 UTC; for example,
			// 1970-01-02 00:00 UTC is written as "86400000", and any fraction of a millisecond is
			// cut off by the long cast.
			text = ((memberValue != null) ? ((long)((DateTime)memberValue - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds).ToString() : string.Empty);
			xElement3.SetAttributeValue(name3, text);
		}
		else if (type.IsEnumType())
		{
			// An enum is written as its integer value, the looked-up separator and its name, the
			// form that ParseValue splits back apart.
			element.SetAttributeValue(memberName, (int)memberValue + ResourceStringLoader.LookupString(1372573787) + memberValue);
		}
		else if (type == typeof(byte[]))
		{
			if (memberValue == null)
			{
				element.SetAttributeValue(memberName, string.Empty);
			}
			else
			{
				WriteBytes(element, memberName, (byte[])memberValue);
			}
		}
		else if ((type.IsArray || type.IsPlainClass()) && memberValue == null)
		{
			XElement xElement4 = new XElement((XName)memberName);
			xElement4.SetAttributeValue(ResourceStringLoader.LookupString(1372473336), ResourceStringLoader.LookupString(1372465011));
			element.Add(xElement4);
		}
		else if (type.IsPlainClass())
		{
			bool flag = false;
			if (writeListsAsAttributes)
			{
				if (type.IsArray || (type.HasGenericArguments() && type.GetGenericTypeDefinition() == typeof(List<>)))
				{
					Type itemType = (type.IsArray ? type.GetElementType() : type.FirstGenericArgument());
					string value = null;
					// Only int, float, double and EntityId items are joined into one attribute
					// with the looked-up separator; any other item type leaves value null and
					// falls through to a nested element.
					if (itemType == typeof(int))
					{
						value = ((memberValue != null) ? string.Join(ResourceStringLoader.LookupString(1372535064), ((IEnumerable<int>)(IList<int>)memberValue).Select((int item) => item.ToString(CultureInfo.InvariantCulture))) : string.Empty);
					}
					else if (itemType == typeof(float))
					{
						value = ((memberValue != null) ? string.Join(ResourceStringLoader.LookupString(1372535064), ((IEnumerable<float>)(IList<float>)memberValue).Select((float item) => item.ToString(CultureInfo.InvariantCulture))) : string.Empty);
					}
					else if (itemType == typeof(double))
					{
						value = ((memberValue != null) ? string.Join(ResourceStringLoader.LookupString(1372535064), ((IEnumerable<double>)(IList<double>)memberValue).Select((double item) => item.ToString(CultureInfo.InvariantCulture))) : string.Empty);
					}
					else if (itemType == typeof(EntityId))
					{
						value = ((memberValue != null) ? string.Join(ResourceStringLoader.LookupString(1372535064), ((IEnumerable<EntityId>)(IList<EntityId>)memberValue).Select((EntityId item) => item.ToString())) : string.Empty);
					}
					if (value != null)
					{
						flag = true;
						element.SetAttributeValue(memberName, value);
					}
				}
			}
			if (!flag)
			{
				element.Add(WriteElement(memberValue, memberName));
			}
		}
		else
		{
			// Any type that no branch above handles throws, naming the type and its owner.
			throw new Exception(ResourceStringLoader.LookupString(1372473111) + type.ToString() + ResourceStringLoader.LookupString(1372580564) + ownerType.ToString());
		}
		return true;
	}

	public XElement WriteElement(object value, string name)
	{
		return WriteElement(value, new XElement((XName)name));
	}

	public XElement WriteElement(object value, XElement element)
	{
		if (element == null)
		{
			// With no element given, the element name comes from the runtime type name with the
			// looked-up substring removed.
			element = new XElement((XName)value.GetType().Name.Replace(ResourceStringLoader.LookupString(1372473081), string.Empty));
		}
		Type type = value.GetType();
		// Arrays and List<T> values are written item by item through WriteList; any other value is
		// written property by property and then field by field.
		if (type.IsArray || (type.HasGenericArguments() && type.GetGenericTypeDefinition() == typeof(List<>)))
		{
			WriteList(type, value, element, null);
		}
		else
		{
			bool flag = false;
			foreach (PropertyInfo item in value.GetType().GetPublicInstanceProperties())
			{
				if (item.CanRead && WriteValue(item.PropertyType, item.Name, item.GetValue(value, null), element, value.GetType()))
				{
					flag = true;
				}
			}
			foreach (FieldInfo item2 in value.GetType().GetPublicInstanceFields())
			{
				if (WriteValue(item2.FieldType, item2.Name, item2.GetValue(value), element, value.GetType()))
				{
					flag = true;
				}
			}
			// If no member wrote anything, for example a type with no public members, this throws,
			// so an empty element is never returned for an object.
			if (!flag)
			{
				throw new Exception(ResourceStringLoader.LookupString(1372473057) + value.GetType().ToString());
			}
		}
		return element;
	}

	public string Serialize(object value, string rootName)
	{
		// A blank rootName leaves the root null, so WriteElement names it after the value's type.
		XElement root = ((!string.IsNullOrWhiteSpace(rootName)) ? new XElement((XName)rootName) : null);
		XElement xElement = WriteElement(value, root);
		using (StringWriter stringWriter = new StringWriter())
		{
			XmlWriterSettings settings = new XmlWriterSettings
			{
				CheckCharacters = false
			};
			// The XmlWriter must be disposed before the StringWriter is read, because disposing
			// flushes the buffered output; the string would otherwise be incomplete.
			using (XmlWriter writer = XmlWriter.Create(stringWriter, settings))
			{
				xElement.WriteTo(writer);
			}
			return stringWriter.ToString();
		}
	}
}
