/// <summary>
/// Two-dimensional point stored as double X and Y.
/// </summary>
public struct Point2D
{
    public double X;
    public double Y;
}
