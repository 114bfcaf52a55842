/*
 * Returns the Description attribute text of an enum member, which it finds through reflection by
 * the value's name.
 */
using System;
using System.ComponentModel;
using System.Reflection;

internal static class EnumExtensions
{
    public static string GetDescription(this Enum value)
    {
        var fi = value.GetType().GetMember(value.ToString())[0];
        var attr = fi.GetCustomAttribute<DescriptionAttribute>();
        return attr.Description;
    }
}
