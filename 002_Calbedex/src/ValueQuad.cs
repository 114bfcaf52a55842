/// <summary>
/// Holds four doubles, each read and written through its own getter and setter pair. Each value
/// starts at 0 until it is set, and the class applies no checks or links between the values.
/// </summary>
internal sealed class ValueQuad
{
	private double firstValue;

	private double secondValue;

	private double thirdValue;

	private double fourthValue;

	public double GetFirstValue()
	{
		return firstValue;
	}

	public void SetFirstValue(double value)
	{
		firstValue = value;
	}

	public double GetSecondValue()
	{
		return secondValue;
	}

	public void SetSecondValue(double value)
	{
		secondValue = value;
	}

	public double GetThirdValue()
	{
		return thirdValue;
	}

	public void SetThirdValue(double value)
	{
		thirdValue = value;
	}

	public double GetFourthValue()
	{
		return fourthValue;
	}

	public void SetFourthValue(double value)
	{
		fourthValue = value;
	}
}
