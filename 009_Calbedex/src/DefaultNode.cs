using System.Collections.Generic;

internal sealed class DefaultNode : NamedEntity
{
    public sealed override string GetName()
    {
        return StringTable.kjf(1874165188);
    }

    public sealed override IReadOnlyList<string> GetTags()
    {
        return new List<string>();
    }

    public sealed override INode GetParent()
    {
        // This node is its own parent, so walking up parents from here never terminates on its
        // own.
        return this;
    }

    public sealed override INode GetOwner()
    {
        // The owner is a composite of this node and a null entry, in that order.
        INode[] nodes = new INode[2];
        nodes[0] = this;
        nodes[1] = new NullEntry();
        return new CompositeItems(nodes);
    }

    public sealed override bool IsEnabled()
    {
        return false;
    }
}
