using System.Collections.Generic;

using Autodesk.Revit.DB.Architecture;

internal sealed class SheetPlacement
{
    public string ViewName;
    public double Scale;
    /// <summary>
    /// Placement edges are integers while the offsets and scale are doubles.
    /// </summary>
    public int Left;
    public int Top;
    public int Right;
    public int Bottom;
    public double OffsetX;
    public double OffsetY;
}
