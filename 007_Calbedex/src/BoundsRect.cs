/// <summary>
/// Axis-aligned rectangle stored as minimum and maximum X and Y doubles, with no check that a
/// minimum stays below its maximum.
/// </summary>
internal sealed class BoundsRect {
	public double MinX;
	public double MinY;
	public double MaxX;
	public double MaxY;
}
