internal sealed class NameProvider : ApiClientBase, ICoreMapper
{
	/// <summary>
	/// The route string is resolved from the string table at each call rather than cached.
	/// </summary>
	public override string GetRoute()
	{
		return StringTable.kjf(1874133055);
	}
}
