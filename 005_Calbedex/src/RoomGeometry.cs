/// <summary>
/// Room name and code with a MinX to MaxY box; elevation, offsets, height and area are nullable and
/// stay null until set.
/// </summary>
internal sealed class RoomGeometry
{
    public string Name;
    public string Code;
    public double MinX;
    public double MinY;
    public double MaxX;
    public double MaxY;
    public double? Elevation;
    public double? BaseOffset;
    public double? TopOffset;
    public double? Height;
    public double? Area;
}
