using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

public sealed class UnitConversion
{
    public static NumberFormatInfo InvariantNumberFormat = new CultureInfo(StringTable.kjf(1874080049), false).NumberFormat;

    /// <summary>
    /// The dot products give the true plane coordinates only if XVec, YVec and Normal are
    /// orthonormal. FromPlaneCoordinates reverses this mapping.
    /// </summary>
    public static XYZ ToPlaneCoordinates(SketchPlane plane, XYZ point)
    {
        XYZ origin = plane.GetPlane().Origin;
        XYZ xVec = plane.GetPlane().XVec;
        XYZ yVec = plane.GetPlane().YVec;
        XYZ normal = plane.GetPlane().Normal;
        XYZ offset = point.Subtract(origin);
        double x = offset.X * xVec.X + offset.Y * xVec.Y + offset.Z * xVec.Z;
        double y = offset.X * yVec.X + offset.Y * yVec.Y + offset.Z * yVec.Z;
        double z = offset.X * normal.X + offset.Y * normal.Y + offset.Z * normal.Z;
        return new XYZ(x, y, z);
    }

    public static XYZ FromPlaneCoordinates(SketchPlane plane, XYZ point)
    {
        XYZ arg = plane.GetPlane().Origin;
        XYZ arg2 = plane.GetPlane().XVec;
        XYZ arg3 = plane.GetPlane().YVec;
        XYZ arg4 = plane.GetPlane().Normal;
        return ApplyBasis(arg, arg2, arg3, arg4, point);
    }

    /// <summary>
    /// Computes origin + trans.X*xDir + trans.Y*yDir + trans.Z*zDir, taking trans from basis
    /// coordinates back to world coordinates.
    /// </summary>
    public static XYZ ApplyBasis(XYZ origin, XYZ xDir, XYZ yDir, XYZ zDir, XYZ trans)
    {
        double x = trans.X * xDir.X + trans.Y * yDir.X + trans.Z * zDir.X + origin.X;
        double y = trans.X * xDir.Y + trans.Y * yDir.Y + trans.Z * zDir.Y + origin.Y;
        double z = trans.X * xDir.Z + trans.Y * yDir.Z + trans.Z * zDir.Z + origin.Z;
        return new XYZ(x, y, z);
    }

    public static double FeetToMeters(double feet)
    {
        // 0.3048 m per foot is exact, and 3.280839895013123 elsewhere is its reciprocal.
        double m = 0.3048;
        return m * feet;
    }

    public static double MetersToFeet(double meters)
    {
        return meters / 0.3048;
    }

    public static XYZ FeetToMeters(XYZ feet)
    {
        return feet.Multiply(0.3048);
    }

    public static XYZ MetersToFeet(XYZ meters)
    {
        return meters.Multiply(3.280839895013123);
    }

    public static Vector32 FeetToMeters(Vector32 feet)
    {
        return feet * 0.3048;
    }

    public static Vector32 MetersToFeet(Vector32 meters)
    {
        return meters * 3.280839895013123;
    }

    public static string FormatUV(UV uv)
    {
        double u = uv.U;
        double v = uv.V;
        return u.ToString(StringTable.kjf(1874088337), InvariantNumberFormat) + StringTable.kjf(1874120500) + v.ToString
            (StringTable.kjf(1874088337), InvariantNumberFormat);
    }

    /// <summary>
    /// Writes the values as given without unit conversion, unlike FormatXYZInMeters.
    /// </summary>
    public static string FormatXYZ(XYZ point)
    {
        double x = point.X;
        double y = point.Y;
        double z = point.Z;
        return x.ToString(StringTable.kjf(1874088337), InvariantNumberFormat) + StringTable.kjf(1874120500) + y.ToString
            (StringTable.kjf(1874088337), InvariantNumberFormat) + StringTable.kjf(1874120500) + z.ToString(StringTable.kjf
            (1874088337), InvariantNumberFormat);
    }

    /// <summary>
    /// Expects three space-separated numbers in metres and returns feet. Fewer than three parts
    /// throws IndexOutOfRangeException, and non-numeric text throws FormatException. A double space
    /// produces an empty part that fails to parse.
    /// </summary>
    public static XYZ ParseXYZ(string text)
    {
        string[] array = text.Split(' ');
        double x = MetersToFeet(double.Parse(array[0], InvariantNumberFormat));
        double y = MetersToFeet(double.Parse(array[1], InvariantNumberFormat));
        double z = MetersToFeet(double.Parse(array[2], InvariantNumberFormat));
        return new XYZ(x, y, z);
    }

    public static string FormatXYZInMeters(XYZ point)
    {
        point = FeetToMeters(point);
        double x = point.X;
        double y = point.Y;
        double z = point.Z;
        return x.ToString(StringTable.kjf(1874080037), InvariantNumberFormat) + StringTable.kjf(1874120500) + y.ToString
            (StringTable.kjf(1874080037), InvariantNumberFormat) + StringTable.kjf(1874120500) + z.ToString(StringTable.kjf
            (1874080037), InvariantNumberFormat);
    }

    /// <summary>
    /// Takes feet and writes metres in the invariant number format.
    /// </summary>
    public static string FormatLength(double feet)
    {
        return FeetToMeters(feet).ToString(InvariantNumberFormat);
    }

    public static BoundingBox ToBounds2D(BoundingBoxUV box)
    {
        var bounds = new BoundingBox();
        bounds.Min = new Vector2(box.Min.U, box.Min.V);
        bounds.Max = new Vector2(box.Max.U, box.Max.V);
        return bounds;
    }

    public static BoundingBoxUV FeetToMeters(BoundingBoxUV feet)
    {
        BoundingBoxUV boundingBoxUV = new BoundingBoxUV();
        boundingBoxUV.Min = FeetToMeters(feet.Min);
        boundingBoxUV.Max = FeetToMeters(feet.Max);
        return boundingBoxUV;
    }

    /// <summary>
    /// Only the origin of the copied Transform is scaled; its rotation basis stays unchanged. Min
    /// and Max are scaled in the box's own local frame.
    /// </summary>
    public static BoundingBoxXYZ FeetToMeters(BoundingBoxXYZ feet)
    {
        BoundingBoxXYZ boundingBoxXYZ = new BoundingBoxXYZ
        {
            Transform = new Transform(feet.Transform)
        };
        XYZ origin = FeetToMeters(feet.Transform.Origin);
        boundingBoxXYZ.Transform.Origin = origin;
        boundingBoxXYZ.Min = FeetToMeters(feet.Min);
        boundingBoxXYZ.Max = FeetToMeters(feet.Max);
        return boundingBoxXYZ;
    }

    public static UV FeetToMeters(UV feet)
    {
        return feet.Multiply(0.3048);
    }
}
