using System.Collections.Generic;

/// <summary>
/// A node that is its own parent, owns a composite of itself and a NullEntry, has no tags and is
/// always disabled.
/// </summary>
internal sealed class EmptyNode : NamedEntity
{
    public sealed override string GetName()
    {
        return StringTable.Get(1874159807);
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
