using System;
using System.Collections.Generic;
using System.Reflection;
using Calbedex.Plugins.Core.Shared.Models;

/// <summary>
/// IsEmpty is a stored field, not computed from the bounds, so whoever sets MinX through MaxY must
/// also keep it consistent.
/// </summary>
internal sealed class Rectangle2D
{
    public double MinX;
    public double MinY;
    public double MaxX;
    public double MaxY;
    public bool IsEmpty;
}
