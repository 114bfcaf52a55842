/// <summary>
/// Reports one resolved string, StringResolver id 539622578, as both element names.
/// </summary>
internal sealed class ElementNode : ExportedFile
{
	public override string CreateElementName()
	{
		return StringResolver.Resolve(539622578);
	}

	public override string GetAlternateElementName()
	{
		return StringResolver.Resolve(539622578);
	}
}
