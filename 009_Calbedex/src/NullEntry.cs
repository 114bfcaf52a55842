/*
 * NamedEntity with a fixed name, no tags, itself as owner and always enabled, which throws when
 * asked for a parent.
 */
using System;
using System.Collections.Generic;

internal sealed class NullEntry : NamedEntity
{
    public sealed override string GetName()
    {
        return StringTable.kjf(1874186234);
    }

    public sealed override IReadOnlyList<string> GetTags()
    {
        return new List<string>();
    }

    /// <summary>
    /// Having no parent, it throws InvalidOperationException instead of returning null, so upward
    /// walks must stop before this entry.
    /// </summary>
    public sealed override INode GetParent()
    {
        throw new InvalidOperationException(StringTable.kjf(1874165148));
    }

    public sealed override INode GetOwner()
    {
        return this;
    }

    public sealed override bool IsEnabled()
    {
        return true;
    }
}
