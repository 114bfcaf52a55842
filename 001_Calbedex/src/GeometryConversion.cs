/*
 * Converts Revit geometry between a sketch plane's local frame and model coordinates, between feet
 * and metres, and between geometry values and text. ProjectToSketchPlane takes a model point into
 * plane coordinates, and TransformFromPlane with TransformPoint maps such coordinates back. Unit
 * conversion uses 0.3048 metres per foot. The text methods all format and parse with the shared
 * en-US NumberFormat, so the decimal separator is a period whatever the machine culture. ParseXYZ
 * reads space-separated metres and returns feet.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;

public sealed class GeometryConversion
{
    /// <summary>
    /// The false argument makes the culture ignore user overrides, so formatting stays the same on
    /// every machine.
    /// </summary>
    public static System.Globalization.NumberFormatInfo NumberFormat = new System.Globalization.CultureInfo("en-US", false).NumberFormat;

    public static XYZ ProjectToSketchPlane(SketchPlane sketchPlane, XYZ pt)
    {
        XYZ origin = sketchPlane.GetPlane().Origin;
        XYZ xvec = sketchPlane.GetPlane().XVec;
        XYZ yvec = sketchPlane.GetPlane().YVec;
        XYZ normal = sketchPlane.GetPlane().Normal;

        // Each local coordinate is the dot product of the origin-relative vector with one plane
        // axis. For orthonormal axes this undoes TransformPoint. Example: origin (1,0,0), XVec
        // (0,1,0) and pt (1,2,0) give x = 2.
        XYZ v = pt.Subtract(origin);
        double x = v.X * xvec.X + v.Y * xvec.Y + v.Z * xvec.Z;
        double y = v.X * yvec.X + v.Y * yvec.Y + v.Z * yvec.Z;
        double z = v.X * normal.X + v.Y * normal.Y + v.Z * normal.Z;
        
        return new XYZ(x, y, z);
    }

    public static XYZ TransformFromPlane(SketchPlane sketchPlane, XYZ pt)
    {
        return TransformPoint(sketchPlane.GetPlane().Origin, sketchPlane.GetPlane().XVec, sketchPlane.GetPlane().YVec, sketchPlane.GetPlane().Normal, pt);
    }

    public static XYZ TransformPoint(XYZ origin, XYZ xvec, XYZ yvec, XYZ normal, XYZ pt)
    {
        // Rebuilds a model point as x·xvec + y·yvec + z·normal + origin. Example: origin (1,0,0),
        // xvec (0,1,0) and local (2,0,0) give (1,2,0), which is the reverse of the
        // ProjectToSketchPlane example.
        double x = pt.X * xvec.X + pt.Y * yvec.X + pt.Z * normal.X + origin.X;
        double y = pt.X * xvec.Y + pt.Y * yvec.Y + pt.Z * normal.Y + origin.Y;
        double z = pt.X * xvec.Z + pt.Y * yvec.Z + pt.Z * normal.Z + origin.Z;
        XYZ inverse = new XYZ(x, y, z);

        return inverse;
    }

    public static double ConvertFeetToMetres(double value)
    {
        double meters = 0.3048;
        double value2 = value;

        // Example: 10 feet gives 3.048 metres.
        return meters * value2;
    }

    public static double ConvertMetresToFeet(double value)
    {
        double meters = 0.3048;
        double value2 = value;

        // Example: 3.048 metres gives 10 feet.
        return value2 / meters;
    }

    public static XYZ ConvertFeetToMetres(XYZ value)
    {
        XYZ meters = value;

        return meters.Multiply(0.3048);
    }

    public static XYZ ConvertMetresToFeet(XYZ value)
    {
        XYZ meters = value;

        // Scales by the reciprocal of 0.3048, about 3.2808 feet per metre.
        return meters.Multiply(1 / 0.3048);
    }

    public static Vector3 ConvertFeetToMetres(Vector3 value)
    {
        Vector3 meters = value;

        return meters * 0.3048;
    }

    public static Vector3 ConvertMetresToFeet(Vector3 value)
    {
        Vector3 meters = value;

        return meters * (1 / 0.3048);
    }

    public static string FormatUV(UV uv)
    {
        // "N4" gives four decimals with en-US group separators, so 1234.5 becomes "1,234.5000".
        string U = uv.U.ToString("N4", (IFormatProvider) GeometryConversion.NumberFormat);
        string separator = " ";
        string V = uv.V.ToString("N4", (IFormatProvider) GeometryConversion.NumberFormat);
        return U + separator + V;
    }

    public static string FormatXYZ(XYZ xyz)
    {
        string X = xyz.X.ToString("N4", (IFormatProvider) GeometryConversion.NumberFormat);
        string separator = " ";
        string Y = xyz.Y.ToString("N4", (IFormatProvider) GeometryConversion.NumberFormat);
        string Z = xyz.Z.ToString("N4", (IFormatProvider) GeometryConversion.NumberFormat);
        return X + separator + Y + separator + Z;
    }

    public static XYZ ParseXYZ(string value)
    {
        // Needs at least three tokens separated by single spaces. Fewer tokens throw, and a
        // doubled space leaves an empty token that fails to parse. Example: "3.048 0 0" gives (10,
        // 0, 0) in feet.
        string[] xyz = value.Split(' ');
        double x = GeometryConversion.ConvertMetresToFeet(double.Parse(xyz[0], (IFormatProvider)GeometryConversion.NumberFormat));
        double y = GeometryConversion.ConvertMetresToFeet(double.Parse(xyz[1], (IFormatProvider)GeometryConversion.NumberFormat));
        double z = GeometryConversion.ConvertMetresToFeet(double.Parse(xyz[2], (IFormatProvider)GeometryConversion.NumberFormat));
        return new XYZ(x, y, z);
    }

    public static string FormatXYZInMetres(XYZ xyz)
    {
        xyz = GeometryConversion.ConvertFeetToMetres(xyz);
        // "N6" gives six decimals of the value converted to metres, with thousands grouping.
        string X = xyz.X.ToString("N6", (IFormatProvider) GeometryConversion.NumberFormat);
        string separator = " ";
        string Y = xyz.Y.ToString("N6", (IFormatProvider) GeometryConversion.NumberFormat);
        string Z = xyz.Z.ToString("N6", (IFormatProvider) GeometryConversion.NumberFormat);
        return X + separator + Y + separator + Z;
    }

    public static string FormatFeetAsMetres(double input)
    {
        // Uses the default numeric format, so there is no grouping and no fixed decimal count.
        return GeometryConversion.ConvertFeetToMetres(input).ToString((IFormatProvider)GeometryConversion.NumberFormat);
    }

    public static Bounds ToUvBoundingBox(BoundingBoxUV bbox)
    {
        Bounds bounds = new Bounds();
        // Copies U and V without any unit conversion.
        bounds.Min = new Point2D(bbox.Min.U, bbox.Min.V);
        bounds.Max = new Point2D(bbox.Max.U, bbox.Max.V);

        return bounds;
    }

    public static BoundingBoxUV ConvertFeetToMetres(BoundingBoxUV bbox)
    {
        BoundingBoxUV boundingBoxUv = new BoundingBoxUV();
        boundingBoxUv.Min = GeometryConversion.ConvertFeetToMetres(bbox.Min);
        boundingBoxUv.Max = GeometryConversion.ConvertFeetToMetres(bbox.Max);

        return boundingBoxUv;
    }

    public static BoundingBoxXYZ ConvertFeetToMetres(BoundingBoxXYZ bbox)
    {
        // The transform is copied, and only its origin is scaled afterwards. The rotation basis is
        // unit-free and stays as it is.
        BoundingBoxXYZ boundingBoxXyz = new BoundingBoxXYZ()
        {
            Transform = new Transform(bbox.Transform)
        };
        boundingBoxXyz.Transform.Origin = GeometryConversion.ConvertFeetToMetres(bbox.Transform.Origin);
        boundingBoxXyz.Min = GeometryConversion.ConvertFeetToMetres(bbox.Min);
        boundingBoxXyz.Max = GeometryConversion.ConvertFeetToMetres(bbox.Max);
        return boundingBoxXyz;
    }

    public static UV ConvertFeetToMetres(UV value)
    {
        UV meters = value;

        return meters.Multiply(0.3048);
    }
}
