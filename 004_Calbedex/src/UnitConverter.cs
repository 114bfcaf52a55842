/*
 * Converts between Revit's internal feet and meters for scalars, points, vectors, UVs and bounding
 * boxes, maps points between world space and a sketch plane's axes, and writes or reads points as
 * space-separated text. ToPlaneCoordinates subtracts the plane origin and projects onto the plane
 * axes, and PlaneToWorld rebuilds a world point through ApplyBasis. All text goes through
 * NumberFormat, so the decimal separator is always '.'.
 */
using Autodesk.Revit.DB;
using System.Globalization;

public sealed class UnitConverter {
    /// <summary>
    /// Built with useUserOverride false so that a user's regional settings cannot change the
    /// separators that every format and parse method below relies on.
    /// </summary>
    public static NumberFormatInfo NumberFormat = new CultureInfo(@"en-US", useUserOverride: false).NumberFormat;

    public static XYZ ToPlaneCoordinates(SketchPlane sketchPlane, XYZ point) {
        var origin = sketchPlane.GetPlane().Origin;
        var xDir = sketchPlane.GetPlane().XVec;
        var yDir = sketchPlane.GetPlane().YVec;
        var zDir = sketchPlane.GetPlane().Normal;

        // Each coordinate is the dot product of the offset with one axis. With origin (1,0,0),
        // standard axes and point (3,2,0), the result is (2,2,0). PlaneToWorld maps it back only
        // when the axes are unit length and perpendicular to each other.
        var vec = point.Subtract(origin);
        var x = (vec.X * xDir.X) + (vec.Y * xDir.Y) + (vec.Z * xDir.Z);
        var y = (vec.X * yDir.X) + (vec.Y * yDir.Y) + (vec.Z * yDir.Z);
        var z = (vec.X * zDir.X) + (vec.Y * zDir.Y) + (vec.Z * zDir.Z);

        return new XYZ(x, y, z);
    }

    public static XYZ PlaneToWorld(SketchPlane sketchPlane, XYZ point) {
        var origin = sketchPlane.GetPlane().Origin;
        var xDir = sketchPlane.GetPlane().XVec;
        var yDir = sketchPlane.GetPlane().YVec;
        var zDir = sketchPlane.GetPlane().Normal;

        return ApplyBasis(origin, xDir, yDir, zDir, point);
    }

    /// <summary>
    /// Sums each local coordinate times its axis vector and then adds the origin. For example,
    /// local (2,2,0) with origin (1,0,0) and standard axes gives (3,2,0). The axes are used as
    /// given, without normalising.
    /// </summary>
    public static XYZ ApplyBasis(XYZ origin, XYZ xDir, XYZ yDir, XYZ zDir, XYZ point) {
        var x = (point.X * xDir.X) + (point.Y * yDir.X) + (point.Z * zDir.X) + origin.X;
        var y = (point.X * xDir.Y) + (point.Y * yDir.Y) + (point.Z * zDir.Y) + origin.Y;
        var z = (point.X * xDir.Z) + (point.Y * yDir.Z) + (point.Z * zDir.Z) + origin.Z;
        return new XYZ(x, y, z);
    }

    public static double FeetToMeters(double measurement) {
        var scalingFactor = 0.3048;
        double result = measurement;
        return scalingFactor * result;
    }

    public static double MetersToFeet(double measurement) {
        var measurement1 = measurement;
        return measurement1 / 0.3048;
    }

    public static XYZ FeetToMeters(XYZ measurement) {
        var measurement1 = measurement;
        return measurement1.Multiply(0.3048);
    }

    public static XYZ MetersToFeet(XYZ measurement) {
        var measurement1 = measurement;
        // 3.280839895013123 is 1 / 0.3048, so this overload multiplies where the scalar overload
        // divides; the results match up to rounding.
        return measurement1.Multiply(3.280839895013123);
    }

    public static Vector3 FeetToMeters(Vector3 measurement) {
        Vector3 measurement1 = measurement;
        return measurement1 * 0.3048;
    }

    public static Vector3 MetersToFeet(Vector3 measurement) {
        Vector3 measurement1 = measurement;
        return measurement1 * 3.280839895013123;
    }

    public static string FormatUV(UV value) {
        return value.U.ToString(@"F6", NumberFormat) + @" " +
        value.V.ToString(@"F6", NumberFormat);
    }

    public static string FormatPoint(XYZ value) {
        return value.X.ToString(@"F6", NumberFormat) + @" " +
        value.Y.ToString(@"F6", NumberFormat) + @" " +
        value.Z.ToString(@"F6", NumberFormat);
    }

    /// <summary>
    /// Expects three tokens separated by single spaces, reads them as meters and returns feet.
    /// Fewer tokens throw, extra tokens are ignored, and a doubled space gives an empty token that
    /// fails to parse. It reads what FormatPointMetric writes, not FormatPoint, which writes values
    /// unconverted.
    /// </summary>
    public static XYZ ParsePoint(string value) {
        var valuesXYZ = value.Split(' ');
        return new XYZ(
            MetersToFeet(double.Parse(valuesXYZ[0], NumberFormat)),
            MetersToFeet(double.Parse(valuesXYZ[1], NumberFormat)),
            MetersToFeet(double.Parse(valuesXYZ[2], NumberFormat)));
    }

    public static string FormatPointMetric(XYZ value) {
        value = FeetToMeters(value);
        return value.X.ToString("F3", NumberFormat) + @" " +
        value.Y.ToString("F3", NumberFormat) + @" " +
        value.Z.ToString("F3", NumberFormat);
    }

    public static string FormatMeters(double value) {
        return FeetToMeters(value).ToString(NumberFormat);
    }

    public static BoundingBox2 ToUVBox(BoundingBoxUV value) {
        var BBox = new BoundingBox2();
        BBox.Min = new Point2D3(value.Min.U, value.Min.V);
        BBox.Max = new Point2D3(value.Max.U, value.Max.V);
        return BBox;
    }

    public static BoundingBoxUV FeetToMeters(BoundingBoxUV value) {
        var BBox = new BoundingBoxUV();
        BBox.Min = FeetToMeters(value.Min);
        BBox.Max = FeetToMeters(value.Max);
        return BBox;
    }

    public static BoundingBoxXYZ FeetToMeters(BoundingBoxXYZ value) {
        var BBox = new BoundingBoxXYZ();
        // Copies the transform but scales only its origin, leaving the axes unchanged. Min and Max
        // are scaled in the box's own coordinates.
        BBox.Transform = new Transform(value.Transform);
        XYZ transformedOrigin = FeetToMeters(value.Transform.Origin);
        BBox.Transform.Origin = transformedOrigin;
        BBox.Min = FeetToMeters(value.Min);
        BBox.Max = FeetToMeters(value.Max);
        return BBox;
    }

    public static UV FeetToMeters(UV value) {
        UV measurement = value;
        return measurement.Multiply(0.3048);
    }
}
