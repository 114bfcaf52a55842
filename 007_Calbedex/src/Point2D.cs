/// <summary>
/// Mutable 2D point with double X and Y.
/// </summary>
public struct Point2D {
	public double X;
	public double Y;
}
