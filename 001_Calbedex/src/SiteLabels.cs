/// <summary>
/// Holds three independent string labels, each behind its own getter and setter; setters store the
/// value as given, null included, and getters return null until set.
/// </summary>
internal sealed class SiteLabels
{
	private string primaryLabel;

	private string secondaryLabel;

	private string tertiaryLabel;

	public string GetPrimaryLabel()
	{
		return primaryLabel;
	}

	public void SetPrimaryLabel(string value)
	{
		primaryLabel = value;
	}

	public string GetSecondaryLabel()
	{
		return secondaryLabel;
	}

	public void SetSecondaryLabel(string value)
	{
		secondaryLabel = value;
	}

	public string GetTertiaryLabel()
	{
		return tertiaryLabel;
	}

	public void SetTertiaryLabel(string value)
	{
		tertiaryLabel = value;
	}
}
