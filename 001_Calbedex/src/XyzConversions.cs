/*
 * Converts points between Revit's XYZ and Vector3 by copying the X, Y and Z components.
 */
using System.Runtime.CompilerServices;

using Autodesk.Revit.DB;

internal static class XyzConversions
{
	public static Vector3 ToPoint(this XYZ pt)
	{
		return new Vector3(pt.X, pt.Y, pt.Z);
	}

	public static XYZ ToXyz(this Vector3 pt)
	{
		return new XYZ(x: pt.X, y: pt.Y, z: pt.Z);
	}
}
