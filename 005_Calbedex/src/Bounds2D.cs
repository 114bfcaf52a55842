/// <summary>
/// Holds a mutable rectangle as origin, width and height; IsEmpty is a separate field and is not
/// computed from Width or Height.
/// </summary>
internal sealed class Bounds2D
{
    public double X;
    public double Y;
    public double Width;
    public double Height;
    public bool IsEmpty;
}
