using System;
using System.Collections.Generic;

internal sealed class SpatialBounds
{
    public string Name;
    public string Code;
    public double MinX;
    public double MinY;
    public double MaxX;
    public double MaxY;
    /// <summary>
    /// The nullable transforms let an unset rotation, elevation or offset be told apart from 0.
    /// </summary>
    public double? Rotation;
    public double? Elevation;
    public double? OffsetX;
    public double? OffsetY;
    public double? OffsetZ;
}
