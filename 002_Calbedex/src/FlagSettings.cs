/// <summary>
/// Holds twelve boolean flags and four strings, each reached through a plain getter and setter pair
/// with no validation and no change notification. Flags one, two and twelve start true, the other
/// nine flags start false, and the four strings start null. Setters store whatever is passed,
/// including null for the strings. No field depends on another, so callers decide what each value
/// means and in what order to set them. Nothing is static, so each instance is independent.
/// </summary>
internal sealed class FlagSettings
{
	private bool flagThree;

	private bool flagFour;

	private bool flagFive;

	private bool flagSix;

	private bool flagSeven;

	private bool flagEight;

	private bool flagNine;

	private bool flagTen;

	private bool flagEleven;

	private string textOne;

	private string textTwo;

	private string textThree;

	private string textFour;

	private bool flagOne = true;

	private bool flagTwo = true;

	private bool flagTwelve = true;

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

	public bool GetFlagThree()
	{
		return flagThree;
	}

	public void SetFlagThree(bool value)
	{
		flagThree = value;
	}

	public bool GetFlagFour()
	{
		return flagFour;
	}

	public void SetFlagFour(bool value)
	{
		flagFour = value;
	}

	public bool GetFlagFive()
	{
		return flagFive;
	}

	public void SetFlagFive(bool value)
	{
		flagFive = value;
	}

	public bool GetFlagSix()
	{
		return flagSix;
	}

	public void SetFlagSix(bool value)
	{
		flagSix = value;
	}

	public bool GetFlagSeven()
	{
		return flagSeven;
	}

	public void SetFlagSeven(bool value)
	{
		flagSeven = value;
	}

	public bool GetFlagEight()
	{
		return flagEight;
	}

	public void SetFlagEight(bool value)
	{
		flagEight = value;
	}

	public bool GetFlagNine()
	{
		return flagNine;
	}

	public void SetFlagNine(bool value)
	{
		flagNine = value;
	}

	public bool GetFlagTen()
	{
		return flagTen;
	}

	public void SetFlagTen(bool value)
	{
		flagTen = value;
	}

	public bool GetFlagEleven()
	{
		return flagEleven;
	}

	public void SetFlagEleven(bool value)
	{
		flagEleven = value;
	}

	public string GetTextOne()
	{
		return textOne;
	}

	public void SetTextOne(string value)
	{
		textOne = value;
	}

	public string GetTextTwo()
	{
		return textTwo;
	}

	public void SetTextTwo(string value)
	{
		textTwo = value;
	}

	public string GetTextThree()
	{
		return textThree;
	}

	public void SetTextThree(string value)
	{
		textThree = value;
	}

	public string GetTextFour()
	{
		return textFour;
	}

	public void SetTextFour(string value)
	{
		textFour = value;
	}

	public bool GetFlagTwelve()
	{
		return flagTwelve;
	}

	public void SetFlagTwelve(bool value)
	{
		flagTwelve = value;
	}
}
