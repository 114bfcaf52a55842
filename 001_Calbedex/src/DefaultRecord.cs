/// <summary>
/// A record whose key is one fixed resolved string and whose parts list is always empty.
/// </summary>
internal sealed class DefaultRecord : EquatableRecord
{
	public override string GetKey()
	{
		return StringResolver.Resolve(539581889);
	}

	public override System.Collections.Generic.IReadOnlyList<string> GetParts()
	{
		return new System.Collections.Generic.List<string>();
	}
}
