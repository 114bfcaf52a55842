// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class Line : Curve
{
    public Line(XYZ start, XYZ end)
        : base(start, end)
    {
    }

    public XYZ Origin => GetEndPoint(0);

    public XYZ Direction => (GetEndPoint(1) - GetEndPoint(0)).Normalize();
}
}
