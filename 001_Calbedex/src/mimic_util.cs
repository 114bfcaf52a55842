using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

internal static class TypeExtensions
{
    public static bool IsReferenceClass(this Type t) => t.IsClass;
    public static bool IsGenericInstance(this Type t) => t.IsGenericType;
    public static bool IsEnumType(this Type t) => t.IsEnum;
    public static bool IsArrayType(this Type t) => t.IsArray;
    public static bool IsPublicType(this Type t) => t.IsPublic;
    /// <summary>
    /// Throws when the type has no generic arguments, so callers check IsGenericInstance first.
    /// </summary>
    public static Type GetFirstGenericArgument(this Type t) => t.GetGenericArguments()[0];
    public static IEnumerable<System.Reflection.PropertyInfo> GetPublicInstanceProperties(this Type t) => t.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
    public static IEnumerable<System.Reflection.FieldInfo> GetPublicInstanceFields(this Type t) => t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
}
