/// <summary>
/// Holds the minimum and maximum X, Y and Z coordinates of a box as six doubles, with a plain
/// getter and setter for each. Setters store values as given, so keeping each minimum at or below
/// its maximum is up to callers.
/// </summary>
public sealed class BoundingBox
{
	/// <summary>
	/// All six fields start at 0.0, so a new box is a single point at the origin until set.
	/// </summary>
	private double minX;

	private double minY;

	private double minZ;

	private double maxX;

	private double maxY;

	private double maxZ;

	public double GetMinX()
	{
		return minX;
	}

	public void SetMinX(double value)
	{
		minX = value;
	}

	public double GetMinY()
	{
		return minY;
	}

	public void SetMinY(double value)
	{
		minY = value;
	}

	public double GetMinZ()
	{
		return minZ;
	}

	public void SetMinZ(double value)
	{
		minZ = value;
	}

	public double GetMaxX()
	{
		return maxX;
	}

	public void SetMaxX(double value)
	{
		maxX = value;
	}

	public double GetMaxY()
	{
		return maxY;
	}

	public void SetMaxY(double value)
	{
		maxY = value;
	}

	public double GetMaxZ()
	{
		return maxZ;
	}

	public void SetMaxZ(double value)
	{
		maxZ = value;
	}
}
