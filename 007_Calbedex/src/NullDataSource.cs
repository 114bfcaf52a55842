/*
 * Stands for an empty data source: it has no tags, is never valid, and Normalize and Copy return
 * the same instance.
 */
using System.Collections.Generic;

/// <summary>
/// Data source that holds nothing and is never valid.
/// </summary>
internal sealed class NullDataSource : EquatableEntity
{
    public sealed override string GetKey()
    {
        return ResourceStringLoader.LookupString(1372496704);
    }

    public sealed override IReadOnlyList<string> GetTags()
    {
        // A new empty list is returned on each call.
        return new List<string>();
    }

    public sealed override IValueKey Normalize()
    {
        return this;
    }

    public sealed override IValueKey Copy()
    {
        return this;
    }

    public sealed override bool IsValid()
    {
        return false;
    }
}
