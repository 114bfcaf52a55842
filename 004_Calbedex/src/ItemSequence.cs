/*
 * Value wrapper over a list of entries. Its equality and hash depend only on the ordered source
 * types of each entry's nsu, not on the entries themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[hr]
internal struct ItemSequence : IEquatable<ItemSequence>
{
	public readonly List<Entry> Items;

	public ItemSequence(List<Entry> animationComponents)
	{
		Items = animationComponents;
	}

	public bool Equals(ItemSequence other)
	{
		if (Items.Count != other.Items.Count)
		{
			return false;
		}
		for (int i = 0; i < Items.Count; i++)
		{
			if (Items[i].nsu.GetSourceType() != other.Items[i].nsu.GetSourceType())
			{
				return false;
			}
		}
		return true;
	}

	public override bool Equals(object other)
	{
		if (other is ItemSequence)
		{
			ItemSequence anim = (ItemSequence)other;
			return Equals(anim);
		}
		return false;
	}

	public override int GetHashCode()
	{
		// Starts at seed 487, then multiplies by 31 and adds each hash, so two items give
		// (487*31+h1)*31+h2; overflow wraps in an unchecked context.
		return Items.Aggregate(487, (int current, Entry component) => current * 31 + component.nsu.GetSourceType().GetHashCode());
	}
}
