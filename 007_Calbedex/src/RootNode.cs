/*
 * A value key with a fixed key string and no tags. It is its own normalized form and is never
 * valid.
 */
using System.Collections.Generic;

internal sealed class RootNode : EquatableEntity
{
	public sealed override string GetKey()
	{
		return "mkjtalI168cbtXJLr68Y3WXhL8if5v6q";
	}

	public sealed override IReadOnlyList<string> GetTags()
	{
		// Each call returns a new empty list, so callers may modify it freely.
		return new List<string>();
	}

	public sealed override IValueKey Normalize()
	{
		return this;
	}

	public sealed override IValueKey MakeNullable()
	{
		// It is made nullable by pairing itself with an EmptyRule inside a CompositeNode2.
		IValueKey[] values = new IValueKey[2] { this, new EmptyRule() };
		return new CompositeNode2(values);
	}

	public sealed override bool IsValid()
	{
		return false;
	}
}
