/// <summary>
/// Mutable value-type size of width and height doubles, zero by default.
/// </summary>
public struct Size2D
{
    public double Width;
    public double Height;
}
