
/// <summary>
/// Rectangle in view coordinates. IsClipped records whether the bounds were cut to a crop region
/// rather than taken from the full extent.
/// </summary>
internal sealed class ViewBounds
{
    public double Left;
    public double Top;
    public double Right;
    public double Bottom;
    public bool IsClipped;
}
