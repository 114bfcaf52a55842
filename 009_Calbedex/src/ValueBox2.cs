/// <summary>
/// Pairs a number with a text through plain get and set methods, without checks.
/// </summary>
public sealed class ValueBox2
{
	private double number;

	private string text;

	public double GetNumber()
	{
		return number;
	}

	public void SetNumber(double value)
	{
		number = value;
	}

	public string GetText()
	{
		return text;
	}

	public void SetText(string value)
	{
		text = value;
	}
}
