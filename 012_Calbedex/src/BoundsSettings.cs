/// <summary>
/// Holds a named rectangle by its min and max coordinates; offsets and scales are nullable, so an
/// absent value is told apart from zero.
/// </summary>
internal sealed class BoundsSettings
{
    public string Name;
    public string Description;
    public double MinX;
    public double MinY;
    public double MaxX;
    public double MaxY;
    public double? OffsetX;
    public double? OffsetY;
    public double? OffsetZ;
    public double? ScaleX;
    public double? ScaleY;
}
