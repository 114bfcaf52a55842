/*
 * A record with one fixed resolved key and an empty parts list, so every instance gives the same
 * values.
 */
using System.Collections.Generic;

internal sealed class DefaultPlugin : EquatableRecord
{
	public sealed override string GetKey()
	{
		return StringResolver.Resolve(539500649);
	}

	public sealed override IReadOnlyList<string> GetParts()
	{
		return new List<string>();
	}
}
