/// <summary>
/// Mutable value type holding a 2D point's X and Y.
/// </summary>
public struct Point2D3
{
    public double X;
    public double Y;
}
