/*
 * Tree node whose payload is an item list, with child access and a recursive total of payload
 * areas.
 */
using System;
using System.Runtime.CompilerServices;

internal partial class LayerNode : TreeNode
{
	private ItemList payload;

	public ItemList GetPayload()
	{
		return payload;
	}

	private void SetPayload(ItemList items)
	{
		payload = items;
	}

	/// <summary>
	/// Creates a new child node, stores the items on it, appends it to this node's children and
	/// returns it.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal override TreeNode Accept(ItemList items)
	{
		TreeNode node = new LayerNode(this);
		(node as LayerNode)!.SetPayload(items);
		children.Add(node);
		return node;
	}

	/// <summary>
	/// An index below zero or at or past the count throws InvalidOperationException. Every child
	/// must be a LayerNode or the cast fails.
	/// </summary>
	public LayerNode this[int index]
	{
		get
		{
			if (index < 0 || index >= children.Count)
			{
				throw new InvalidOperationException();
			}
			return (LayerNode)children[index];
		}
	}

	public LayerNode GetChildAt(int index)
	{
		if (index < 0 || index >= children.Count)
		{
			throw new InvalidOperationException();
		}
		return (LayerNode)children[index];
	}

	/// <summary>
	/// A null payload counts as zero. For example, a payload of area 2 with children totalling 3
	/// and 0 gives 5.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public double ComputeTotal()
	{
		double total = ((GetPayload() != null) ? MathHelpers.Area(GetPayload()) : 0.0);
		foreach (LayerNode child in children)
		{
			total += child.ComputeTotal();
		}
		return total;
	}
}
