/// <summary>
/// A plain pair of double coordinates, X and Y.
/// </summary>
public struct Coordinate2D
{
    public double X;
    public double Y;
}
