/// <summary>
/// Returns the element name by looking up a resource string by its numeric id.
/// </summary>
internal class DefaultLabelProvider : ManifestEntry
{
	[System.Runtime.CompilerServices.SpecialName]
	public override string ElementName()
	{
		return ResourceStringLoader.LookupString(1372563058);
	}
}
