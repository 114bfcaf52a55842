// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
public class Plane
{
    public Plane(XYZ origin, XYZ xVec, XYZ yVec)
    {
        Origin = origin;
        XVec = xVec;
        YVec = yVec;
        Normal = xVec.CrossProduct(yVec);
    }

    public XYZ Origin { get; }

    public XYZ XVec { get; }

    public XYZ YVec { get; }

    public XYZ Normal { get; }
}
}
