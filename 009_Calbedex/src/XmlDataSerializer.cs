using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

/// <summary>
/// Reads and writes values on the XML of the service calls: simple values as attributes, lists
/// and objects as child elements (one child per item, public fields and properties by name).
/// Written from the calls that XmlApiClientBase and ParameterValueConverter make on it.
/// </summary>
public partial class XmlDataSerializer
{
    /// <summary>
    /// The default that marks a member as required: reading it from a reply that lacks it throws.
    /// </summary>
    public static object NullValue()
    {
        return DBNull.Value;
    }

    public static XElement LoadFromStream(Stream stream)
    {
        return XElement.Load(stream);
    }

    /// <summary>
    /// Applied to every value read. Overrides turn sentinel values back into nulls.
    /// </summary>
    public virtual object MapValue(Type e, object o)
    {
        return o;
    }

    /// <summary>
    /// Applied to every value before it is written; overrides may change both type and value.
    /// </summary>
    public virtual void PrepareValue(ref Type e, ref object o)
    {
    }

    protected virtual void WriteBase64Attribute(XElement element, string name, byte[] data)
    {
        element.SetAttributeValue(name, Convert.ToBase64String(data));
    }

    public void WriteMember(Type type, string name, object value, XElement element, Type ownerType)
    {
        if (type == typeof(object) && value != null)
        {
            type = value.GetType();
        }

        PrepareValue(ref type, ref value);
        Type plain = Nullable.GetUnderlyingType(type) ?? type;
        if (plain == typeof(byte[]))
        {
            if (value == null)
            {
                element.SetAttributeValue(name, string.Empty);
            }
            else
            {
                WriteBase64Attribute(element, name, (byte[])value);
            }
        }
        else if (IsSimple(plain))
        {
            element.SetAttributeValue(name, value == null ? string.Empty : Format(plain, value));
        }
        else if (value != null)
        {
            XElement child = new XElement(name);
            element.Add(child);
            if (value is IList list)
            {
                Type itemType = ItemType(plain);
                foreach (object item in list)
                {
                    XElement itemElement = new XElement(ItemName(itemType));
                    child.Add(itemElement);
                    WriteItem(itemType, item, itemElement);
                }
            }
            else
            {
                WriteMembers(plain, value, child);
            }
        }
    }

    /// <summary>
    /// Reads member name of type from element: an attribute for simple values, a child element for
    /// lists and objects. A missing member gives defaultValue, or throws when that is NullValue().
    /// </summary>
    public object ReadMember(Type type, string name, object defaultValue, XElement element, string ownerName, object reader)
    {
        Type plain = Nullable.GetUnderlyingType(type) ?? type;
        object value;
        if (plain == typeof(byte[]) || IsSimple(plain))
        {
            XAttribute attribute = element.Attribute(name);
            if (attribute == null)
            {
                return Missing(defaultValue, name, ownerName);
            }

            try
            {
                value = attribute.Value.Length == 0 && (plain != type || !plain.IsValueType) && plain != typeof(string)
                    ? null
                    : plain == typeof(byte[]) ? Convert.FromBase64String(attribute.Value) : Parse(plain, attribute.Value);
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is ArgumentException || ex is InvalidCastException)
            {
                throw new ConversionException(ownerName + "." + name + " " + ex.Message);
            }
        }
        else
        {
            XElement child = element.Element(name);
            if (child == null)
            {
                return Missing(defaultValue, name, ownerName);
            }

            value = ReadElement(plain, child);
        }

        return MapValue(type, value);
    }

    private object ReadElement(Type type, XElement element)
    {
        if (typeof(IList).IsAssignableFrom(type))
        {
            Type itemType = ItemType(type);
            List<object> items = new List<object>();
            foreach (XElement child in element.Elements())
            {
                items.Add(IsSimple(Nullable.GetUnderlyingType(itemType) ?? itemType)
                    ? ReadMember(itemType, ItemName(itemType), NullValue(), child, type.Name, null)
                    : ReadElement(itemType, child));
            }

            IList list = type.IsArray ? Array.CreateInstance(itemType, items.Count) : (IList)Activator.CreateInstance(type);
            for (int i = 0; i < items.Count; i++)
            {
                if (type.IsArray)
                {
                    list[i] = items[i];
                }
                else
                {
                    list.Add(items[i]);
                }
            }

            return list;
        }

        object target = Activator.CreateInstance(type);
        foreach (MemberInfo member in type.GetMembers(BindingFlags.Public | BindingFlags.Instance))
        {
            if (member is FieldInfo field && !field.IsInitOnly)
            {
                field.SetValue(target, ReadMember(field.FieldType, field.Name, field.GetValue(target), element, type.Name, null));
            }
            else if (member is PropertyInfo property && property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
            {
                property.SetValue(target, ReadMember(property.PropertyType, property.Name, property.GetValue(target), element, type.Name, null));
            }
        }

        return target;
    }

    private void WriteItem(Type itemType, object item, XElement itemElement)
    {
        if (IsSimple(Nullable.GetUnderlyingType(itemType) ?? itemType))
        {
            WriteMember(itemType, ItemName(itemType), item, itemElement, null);
        }
        else if (item != null)
        {
            WriteMembers(item.GetType(), item, itemElement);
        }
    }

    private void WriteMembers(Type type, object value, XElement element)
    {
        foreach (MemberInfo member in type.GetMembers(BindingFlags.Public | BindingFlags.Instance))
        {
            if (member is FieldInfo field)
            {
                WriteMember(field.FieldType, field.Name, field.GetValue(value), element, type);
            }
            else if (member is PropertyInfo property && property.CanRead && property.GetIndexParameters().Length == 0)
            {
                WriteMember(property.PropertyType, property.Name, property.GetValue(value), element, type);
            }
        }
    }

    private static object Missing(object defaultValue, string name, string ownerName)
    {
        if (defaultValue is DBNull)
        {
            throw new MissingNodeException(ownerName + "." + name);
        }

        return defaultValue;
    }

    private static Type ItemType(Type listType)
    {
        return listType.IsArray ? listType.GetElementType() : listType.GetGenericArguments()[0];
    }

    /// <summary>
    /// Items are named after their type; generic names such as Nullable`1 are made valid XML names.
    /// </summary>
    private static string ItemName(Type itemType)
    {
        return System.Xml.XmlConvert.EncodeLocalName(itemType.Name);
    }

    private static bool IsSimple(Type type)
    {
        return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(Guid)
               || type == typeof(DateTime) || type == typeof(DateTimeOffset);
    }

    private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    private static string Format(Type type, object value)
    {
        if (type == typeof(DateTime))
        {
            return ((long)((DateTime)value).Subtract(Epoch).TotalMilliseconds).ToString(CultureInfo.InvariantCulture);
        }

        if (type == typeof(DateTimeOffset))
        {
            return ((DateTimeOffset)value).ToUnixTimeMilliseconds().ToString(CultureInfo.InvariantCulture);
        }

        if (type.IsEnum)
        {
            return value.ToString();
        }

        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    private static object Parse(Type type, string text)
    {
        if (type == typeof(string))
        {
            return text;
        }

        if (type.IsEnum)
        {
            return Enum.Parse(type, text);
        }

        if (type == typeof(Guid))
        {
            return Guid.Parse(text);
        }

        if (type == typeof(DateTime))
        {
            return Epoch.AddMilliseconds(long.Parse(text, CultureInfo.InvariantCulture));
        }

        if (type == typeof(DateTimeOffset))
        {
            return DateTimeOffset.FromUnixTimeMilliseconds(long.Parse(text, CultureInfo.InvariantCulture));
        }

        if (type == typeof(bool))
        {
            return bool.Parse(text);
        }

        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }
}
