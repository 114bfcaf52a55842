// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
/// <summary>A circular arc from its start to its end point around its centre, counter-clockwise about its normal.</summary>
public class Arc : Curve
{
    public Arc(XYZ center, XYZ start, XYZ end, XYZ normal)
        : base(start, end)
    {
        Center = center;
        Normal = normal;
    }

    public XYZ Center { get; }

    public XYZ Normal { get; }
}
}
