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
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
internal static class CollectionHelpers
{
    /// <summary>
    /// Null input throws rather than counting as empty; an empty array gives false.
    /// </summary>
    internal static bool HasElements<T>(T[] a) => a == null ? throw new ArgumentNullException() : a.Length != 0;
    internal static bool HasItems<T>(List<T> a) => a == null ? throw new ArgumentNullException() : a.Count != 0;
    /// <summary>
    /// An empty list yields default(T), which for reference types cannot be told apart from a
    /// stored null.
    /// </summary>
    internal static T FirstListItem<T>(List<T> a) => a == null ? throw new ArgumentNullException() : a.Count > 0 ? a[0] : default;
    internal static bool BytesEqual(byte[] a1, byte[] a2)
    {
        if (a1 == null || a2 == null) throw new ArgumentNullException();
        // Same reference short-circuits before the length check and element loop.
        if (a1 == a2) return true;
        if (a1.Length != a2.Length) return false;
        for (var index = 0; index < a1.Length; ++index)
        {
            if (a1[index] != a2[index]) return false;
        }
        return true;
    }
    internal static T FirstArrayItem<T>(T[] a) => a == null ? throw new ArgumentNullException() : a.Length > 0 ? a[0] : default;
}
