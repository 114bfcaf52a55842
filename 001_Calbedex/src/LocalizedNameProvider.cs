/// <summary>
/// Overrides both ExportedFile element-name methods, each returning one fixed string resolved
/// through StringResolver.
/// </summary>
internal sealed class LocalizedNameProvider : ExportedFile
{
	public override string CreateElementName()
	{
		return StringResolver.Resolve(539619502);
	}

	public override string GetElementName()
	{
		return StringResolver.Resolve(539619476);
	}
}
