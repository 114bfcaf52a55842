/*
 * Converts points between Revit XYZ and Vector3 by copying X, Y and Z.
 */
using global::Autodesk.Revit.DB;

internal static class RevitPointExtensions
{
    public static Vector3 ToPointData(this XYZ p) => new(p.X, p.Y, p.Z);
    public static XYZ ToXyz(this Vector3 p) => new XYZ(p.X, p.Y, p.Z);
}
