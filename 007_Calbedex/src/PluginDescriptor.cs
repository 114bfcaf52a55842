/*
 * A key entry whose only tag is its own key string, looked up from the resources on each call. It
 * normalizes to itself and always reports IsValid as false. Its nullable form is a two-part
 * composite of itself and an EmptyRule.
 */
using System.Collections.Generic;

internal sealed class PluginDescriptor : EquatableEntity
{
	public sealed override string GetKey()
	{
		return ResourceStringLoader.LookupString(1372492048);
	}

	public sealed override IReadOnlyList<string> GetTags()
	{
		List<string> list = new List<string>();
		list.Add(GetKey());
		return list;
	}

	public sealed override IValueKey Normalize()
	{
		return this;
	}

	public sealed override IValueKey MakeNullable()
	{
		IValueKey[] array = new IValueKey[2];
		array[0] = this;
		array[1] = new EmptyRule();
		return new CompositeNode2(array);
	}

	public sealed override bool IsValid()
	{
		return false;
	}
}
