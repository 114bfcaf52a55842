/// <summary>
/// Supplies one fixed string-table entry as both its XML name and its node name.
/// </summary>
public sealed class DefaultNameProvider : ReferenceElement
{
	public DefaultNameProvider(string path) : base(path) { }

	public override string GetXmlName()
	{
		return StringTable.kjf(1874088975);
	}

	public override string GetNodeName()
	{
		return StringTable.kjf(1874088975);
	}
}
