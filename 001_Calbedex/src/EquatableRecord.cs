/*
 * Base for path keys that compare equal, and hash alike, when their GetKey strings match;
 * subclasses supply key and parts.
 */
using System.Collections.Generic;

internal abstract class EquatableRecord : IPathKey, System.IEquatable<IPathKey>
{
	public abstract string GetKey();

	public abstract IReadOnlyList<string> GetParts();

	public bool Equals(IPathKey other)
	{
		return other != null && GetKey() == other.GetKey();
	}

	public override bool Equals(object obj)
	{
		return Equals(obj as IPathKey);
	}

	public override int GetHashCode()
	{
		return GetKey().GetHashCode();
	}
}
