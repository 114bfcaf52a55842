/*
 * A NodeBase node with a fixed display name from the string table, no tags, and always enabled,
 * that has no default value.
 */
using System;
using System.Collections.Generic;

internal sealed class EmptyResultProvider : NodeBase
{
    public sealed override string GetDisplayName()
    {
        return StringTable.Get(-1170437878);
    }

    public sealed override IReadOnlyList<string> GetTags()
    {
        return new List<string>();
    }

    public sealed override IIdentifier CreateDefault()
    {
        // Asking this node for a default always throws.
        throw new InvalidOperationException(StringTable.Get(-1170457748));
    }

    public sealed override IIdentifier Clone()
    {
        // Clone returns this same instance, not a copy.
        return this;
    }

    public sealed override bool IsEnabled()
    {
        return true;
    }
}
