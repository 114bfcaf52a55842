/// <summary>
/// Two-dimensional size stored as double width and height.
/// </summary>
public struct Size2D
{
    public double Width;
    public double Height;
}
