using System.Collections.Generic;

internal sealed class BoundingBoxInfo
{
    public string Code;
    public string Description;
    public double MinX;
    public double MinY;
    public double MaxX;
    public double MaxY;
    /// <summary>
    /// The nullable members are optional; null means not supplied, which is not the same as 0.
    /// </summary>
    public double? OffsetX;
    public double? OffsetY;
    public double? Scale;
    public double? Rotation;
    public double? Elevation;
}
