/*
 * A fixed node named Container with no tags that is always disabled, is its own parent, and whose
 * owner is a composite of itself and a NullEntry.
 */
using System.Collections.Generic;

internal sealed class ContainerNode : NamedEntity
{
	public sealed override string GetName()
	{
		return "Container";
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
