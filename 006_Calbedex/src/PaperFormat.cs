using System.Collections.Generic;

using Autodesk.Revit.DB.Architecture;

internal sealed class PaperFormat
{
    public string Id;
    public string Name;
    public double Width;
    public double Height;
    public double OffsetX;
    public double OffsetY;
    /// <summary>
    /// A null margin or scale means that value was not given, as opposed to zero.
    /// </summary>
    public double? MarginLeft;
    public double? MarginTop;
    public double? MarginRight;
    public double? MarginBottom;
    public double? Scale;
}
