internal static class PointExtensions
{
    /// <summary>
    /// Converts between Revit XYZ and Point3 by copying X, Y and Z directly, with no change of
    /// units or axes.
    /// </summary>
    public static Point3 ToPointData(this Autodesk.Revit.DB.XYZ e)
    {
        Point3 result = new Point3(e.X, e.Y, e.Z);
        return result;
    }

    public static Autodesk.Revit.DB.XYZ ToRevitXyz(this Point3 e)
    {
        Autodesk.Revit.DB.XYZ result = new Autodesk.Revit.DB.XYZ(e.X, e.Y, e.Z);
        return result;
    }
}
