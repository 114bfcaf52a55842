// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class Line : Curve
{
    public Line(XYZ origin, XYZ direction)
    {
        Origin = origin;
        Direction = direction;
    }

    public XYZ Origin { get; }

    public XYZ Direction { get; }
}
}
