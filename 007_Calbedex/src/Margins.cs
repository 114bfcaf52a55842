/// <summary>
/// Mutable holder for four double edge values (left, top, right and bottom), each read and written
/// through its own get and set pair with no validation or clamping; all four start at zero.
/// </summary>
internal sealed class Margins
{
	private double left;

	private double top;

	private double right;

	private double bottom;

	public double GetLeft()
	{
		return left;
	}

	public void SetLeft(double value)
	{
		left = value;
	}

	public double GetTop()
	{
		return top;
	}

	public void SetTop(double value)
	{
		top = value;
	}

	public double GetRight()
	{
		return right;
	}

	public void SetRight(double value)
	{
		right = value;
	}

	public double GetBottom()
	{
		return bottom;
	}

	public void SetBottom(double value)
	{
		bottom = value;
	}
}
