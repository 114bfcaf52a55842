/*
 * Thin reflection wrappers that give Type's checks and public-instance member queries
 * extension-method names.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

internal static class TypeExtensions
{
    /// <summary>
    /// IsClass is also true for arrays, delegates and strings, as for any reference type that is
    /// not an interface.
    /// </summary>
    public static Boolean IsPlainClass(this Type type)
    {
        return type.IsClass;
    }

    public static Boolean HasGenericArguments(this Type type)
    {
        return type.IsGenericType;
    }

    public static Boolean IsEnumType(this Type type)
    {
        return type.IsEnum;
    }

    public static Boolean IsArrayType(this Type type)
    {
        return type.IsArray;
    }

    public static Boolean IsPubliclyVisible(this Type type)
    {
        // IsPublic is false for nested types, even public nested ones.
        return type.IsPublic;
    }

    public static Type FirstGenericArgument(this Type type)
    {
        // A non-generic type has no generic arguments, so indexing the empty array throws
        // IndexOutOfRangeException.
        return type.GetGenericArguments()[0x00];
    }

    public static IEnumerable<PropertyInfo> GetPublicInstanceProperties(this Type type)
    {
        return type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
    }

    public static IEnumerable<FieldInfo> GetPublicInstanceFields(this Type type)
    {
        return type.GetFields(BindingFlags.Instance | BindingFlags.Public);
    }
}
