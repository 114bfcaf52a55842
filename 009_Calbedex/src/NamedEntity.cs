/*
 * An abstract INode base whose equality depends on the name alone, so same-named nodes are equal
 * whatever their tags, parent, owner or state.
 */
using System;
using System.Collections.Generic;

internal abstract class NamedEntity : INode, IEquatable<INode>
{
	public abstract string GetName();

	public abstract IReadOnlyList<string> GetTags();

	public abstract INode GetParent();

	public abstract INode GetOwner();

	public abstract bool IsEnabled();

	public virtual bool Equals(INode other)
	{
		if (other == null)
		{
			return false;
		}
		return GetName() == other.GetName();
	}

	public override bool Equals(object obj)
	{
		return Equals(obj as INode);
	}

	/// <summary>
	/// Hashes only the name to stay consistent with Equals; GetName must not return null here.
	/// </summary>
	public override int GetHashCode()
	{
		return GetName().GetHashCode();
	}
}
