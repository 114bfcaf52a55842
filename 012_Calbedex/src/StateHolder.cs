/// <summary>
/// Holds two unrelated boolean flags and a label string as plain get/set pairs, starting as false,
/// false and null.
/// </summary>
internal sealed class StateHolder
{
	private bool flagOne;

	private bool flagTwo;

	private string label;

	public bool GetFlagOne()
	{
		return flagOne;
	}

	public void SetFlagOne(bool value)
	{
		flagOne = value;
	}

	public bool GetFlagTwo()
	{
		return flagTwo;
	}

	public void SetFlagTwo(bool value)
	{
		flagTwo = value;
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
