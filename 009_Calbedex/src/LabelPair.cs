/// <summary>
/// A plain mutable pair of two strings that the constructor sets together.
/// </summary>
public struct LabelPair
{
	public string primary;
	public string secondary;

	public LabelPair(string primary, string secondary)
	{
		this.primary = primary;
		this.secondary = secondary;
	}
}
