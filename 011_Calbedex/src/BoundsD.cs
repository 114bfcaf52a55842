/// <summary>
/// Mutable rectangle given by its minimum and maximum corners, with a flag marking it as closed.
/// </summary>
internal sealed class BoundsD
{
    public double MinX;
    public double MinY;
    public double MaxX;
    public double MaxY;
    public bool IsClosed;
}
