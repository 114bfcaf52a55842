using System.Collections.Generic;

using Autodesk.Revit.DB.Architecture;

internal sealed class LabelLayout
{
    public string Text;
    public List<string> Lines;
    public double? X;
    public double? Y;
    public double? Width;
    public double? Height;
}
