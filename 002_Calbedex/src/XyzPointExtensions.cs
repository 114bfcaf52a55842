using Autodesk.Revit.DB;
using System.Collections.Generic;

internal static class XyzPointExtensions
{
    /// <summary>
    /// The coordinates are copied unchanged, with no unit or axis conversion; ToXYZ is its exact
    /// inverse.
    /// </summary>
    public static Vector3 ToPoint3D(this Autodesk.Revit.DB.XYZ point)
    {
        return new Vector3(point.X, point.Y, point.Z);
    }

    public static Autodesk.Revit.DB.XYZ ToXYZ(this Vector3 point)
    {
        return new Autodesk.Revit.DB.XYZ(point.X, point.Y, point.Z);
    }
}
