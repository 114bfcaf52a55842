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

    public static Plane CreateByNormalAndOrigin(XYZ normal, XYZ origin)
    {
        XYZ xVec = normal.CrossProduct(new XYZ(0, 0, 1));
        if (xVec.GetLength() < 1e-9) xVec = normal.CrossProduct(new XYZ(1, 0, 0));
        xVec = xVec.Normalize();
        return new Plane(origin, xVec, normal.CrossProduct(xVec).Normalize());
    }

    public XYZ Origin { get; }

    public XYZ XVec { get; }

    public XYZ YVec { get; }

    public XYZ Normal { get; }
}
}
