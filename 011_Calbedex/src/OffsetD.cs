/// <summary>
/// Value type holding an X and a Y offset as doubles.
/// </summary>
public struct OffsetD
{
    public double OffsetX;
    public double OffsetY;
}
