/*
 * A node that is its own parent, owns a composite of itself and a NullEntry, has no tags and is
 * always disabled.
 */
using System.Collections.Generic;

internal sealed class PlaceholderNode : NamedEntity
{
    public sealed override string GetName()
    {
        return StringTable.Get(1874160086);
    }

    public sealed override IReadOnlyList<string> GetTags()
    {
        return new List<string>();
    }

    public sealed override INode GetParent()
    {
        return this;
    }

    public sealed override INode GetOwner()
    {
        return new CompositeItems(new INode[] { this, new NullEntry() });
    }

    public sealed override bool IsEnabled()
    {
        return false;
    }
}
