using System;
using System.Reflection;
using System.Xml.Linq;

/// <summary>
/// Whole objects to and from XML, as UserConfig saves and loads its settings file: the object's
/// public fields and properties are its members, written and read as WriteMember and ReadMember do.
/// </summary>
public partial class XmlDataSerializer
{
    /// <summary>
    /// Writes value's members onto element; a null element becomes a new one named after the type.
    /// </summary>
    public XElement ToXElement(object value, XElement element)
    {
        element ??= new XElement(ItemName(value.GetType()));
        WriteMembers(value.GetType(), value, element);
        return element;
    }

    /// <summary>
    /// Reads element's values into target in place; a member that element lacks keeps its value.
    /// </summary>
    public void PopulateObject(XElement element, object target, object reader)
    {
        Type type = target.GetType();
        foreach (MemberInfo member in type.GetMembers(BindingFlags.Public | BindingFlags.Instance))
        {
            if (member is FieldInfo field && !field.IsInitOnly)
            {
                field.SetValue(target, ReadMember(field.FieldType, field.Name, field.GetValue(target), element, type.Name, reader));
            }
            else if (member is PropertyInfo property && property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
            {
                property.SetValue(target, ReadMember(property.PropertyType, property.Name, property.GetValue(target), element, type.Name, reader));
            }
        }
    }
}
