/// <summary>
/// Value type holding a width and a height as doubles.
/// </summary>
public struct SizeD
{
    public double Width;
    public double Height;
}
