/// <summary>
/// Mutable value-type point of two doubles; each copy is independent.
/// </summary>
public struct Point2D
{
    public double X;
    public double Y;
}
