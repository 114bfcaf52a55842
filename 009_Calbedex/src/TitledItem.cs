/*
 * NamedEntity whose name is a fixed StringTable entry, which is also its only tag; it always
 * reports itself as disabled.
 */
using System.Collections.Generic;

internal sealed class TitledItem : NamedEntity
{
    public override string GetName()
    {
        return StringTable.kjf(1874159545);
    }

    public override IReadOnlyList<string> GetTags()
    {
        List<string> list = new List<string>();
        list.Add(GetName());
        return list;
    }

    /// <summary>
    /// Returns the item itself as its parent.
    /// </summary>
    public override INode GetParent()
    {
        return this;
    }

    public override INode GetOwner()
    {
        // Builds a new CompositeItems on every call, holding this item and a NullEntry.
        INode[] items = new INode[2] { this, new NullEntry() };
        return new CompositeItems(items);
    }

    public override bool IsEnabled()
    {
        return false;
    }
}
