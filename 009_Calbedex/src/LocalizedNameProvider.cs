/// <summary>
/// FileReference2 whose XML name and path-element name are one fixed string.
/// </summary>
internal sealed class LocalizedNameProvider : FileReference2
{
	public LocalizedNameProvider(string path) : base(path) { }

	public override string GetXmlName()
	{
		return @"dcvms";
	}

	public override string GetPathElementName()
	{
		return @"dcvms";
	}
}
