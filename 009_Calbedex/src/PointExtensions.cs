/*
 * Converts between Revit XYZ points and Vector32 by copying X, Y and Z one by one.
 */
using Autodesk.Revit.DB;

internal static class PointExtensions
{
	public static Vector32 ToPoint(this XYZ point)
	{
		return new Vector32(point.X, point.Y, point.Z);
	}

	public static XYZ ToXYZ(this Vector32 point)
	{
		return new XYZ(point.X, point.Y, point.Z);
	}
}
