/// <summary>
/// Holds whether an upload control is enabled and visible, and its label, with plain get and set
/// methods and no checks.
/// </summary>
internal sealed class UploadOptions
{
	private bool enabled;

	private bool visible;

	private string label;

	public bool GetEnabled()
	{
		return enabled;
	}

	public void SetEnabled(bool value)
	{
		enabled = value;
	}

	public bool GetVisible()
	{
		return visible;
	}

	public void SetVisible(bool value)
	{
		visible = value;
	}

	public string GetLabel()
	{
		return label;
	}

	public void SetLabel(string value)
	{
		label = value;
	}
}
