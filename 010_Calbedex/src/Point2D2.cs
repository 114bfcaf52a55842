/// <summary>
/// A value-type 2D point, so each assignment copies both coordinates.
/// </summary>
public struct Point2D2
{
    public double X;
    public double Y;
}
