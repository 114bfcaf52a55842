/// <summary>
/// Value type holding a 2D point as doubles.
/// </summary>
public struct PointD
{
    public double X;
    public double Y;
}
