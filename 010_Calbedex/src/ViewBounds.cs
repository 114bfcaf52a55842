/// <summary>
/// A 2D rectangle given by min and max X and Y, plus a visibility flag.
/// </summary>
internal sealed class ViewBounds
{
    public double MinX;
    public double MinY;
    public double MaxX;
    public double MaxY;
    public bool IsVisible;
}
