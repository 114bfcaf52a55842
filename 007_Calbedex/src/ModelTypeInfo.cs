/// <summary>
/// Entity whose type tag comes from a resource string lookup and which reports no content.
/// </summary>
internal sealed class ModelTypeInfo : SerializedEntity
{
	public override string GetTypeTag()
	{
		return ResourceStringLoader.LookupString(1372479367);
	}

	public override bool HasContent()
	{
		return false;
	}
}
