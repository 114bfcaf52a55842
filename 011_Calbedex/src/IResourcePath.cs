/*
 * Comparable path that exposes its file name, its segments, its parent, a normalised form and
 * whether it is absolute.
 */
using System;
using System.Collections.Generic;

internal interface IResourcePath : IEquatable<IResourcePath>
{
    string GetFileName();

    IReadOnlyList<string> GetSegments();

    IResourcePath GetParent();

    IResourcePath Normalize();

    bool IsAbsolute();
}
