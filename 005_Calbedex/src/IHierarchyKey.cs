/*
 * Path-like key that splits into segments, navigates to its parent and root, and compares for
 * equality through IEquatable.
 */
using System;
using System.Collections.Generic;

internal interface IHierarchyKey : IEquatable<IHierarchyKey>
{
    string GetPathText();
    IReadOnlyList<string> GetSegments();
    IHierarchyKey GetParent();
    IHierarchyKey GetRoot();
    bool IsAbsolute();
}
