/// <summary>
/// Holds six independent double values, each read and written through its own Get and Set pair with
/// no validation or notification. All six start at 0.0, because the class declares no constructor
/// or initializers.
/// </summary>
public sealed class ScalarBlock
{
	private double first;

	private double second;

	private double third;

	private double fourth;

	private double fifth;

	private double sixth;

	public double GetFirst()
	{
		return first;
	}

	public void SetFirst(double e)
	{
		first = e;
	}

	public double GetSecond()
	{
		return second;
	}

	public void SetSecond(double e)
	{
		second = e;
	}

	public double GetThird()
	{
		return third;
	}

	public void SetThird(double e)
	{
		third = e;
	}

	public double GetFourth()
	{
		return fourth;
	}

	public void SetFourth(double e)
	{
		fourth = e;
	}

	public double GetFifth()
	{
		return fifth;
	}

	public void SetFifth(double e)
	{
		fifth = e;
	}

	public double GetSixth()
	{
		return sixth;
	}

	public void SetSixth(double e)
	{
		sixth = e;
	}
}
