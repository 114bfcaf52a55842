using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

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
