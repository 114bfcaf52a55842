using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;

sealed class SheetBounds
{
    public string SheetName;
    public string SheetId;
    public double MinX;
    public double MinY;
    public double MaxX;
    public double MaxY;
    /// <summary>
    /// The elevation and offset values are optional and stay null when unknown.
    /// </summary>
    public Nullable<double> ElevationMin;
    public Nullable<double> ElevationMax;
    public Nullable<double> OffsetX;
    public Nullable<double> OffsetY;
    public Nullable<double> OffsetZ;
}
