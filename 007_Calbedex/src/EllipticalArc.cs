/*
 * Models an arc of an ellipse whose axes are turned by Rotation, swept in parametric angle from
 * StartAngle to EndAngle about Center. It is read from a string field array or an XML element, and
 * ToXml writes the same attribute keys that FromXElement reads. The transform methods change the
 * arc in place. InitStyle grows a bounding box with the end points and any axis extremes inside
 * the sweep, and Collect flattens the arc into segment point pairs, which ToString then formats.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Linq;

internal sealed class EllipticalArc : ElementBase
{
    private const double TwoPi = 2.0 * Math.PI;

    private const double HalfPi = Math.PI / 2.0;

    public Vector2 Center;

    public double RadiusX;

    public double RadiusY;

    public double Rotation;

    /// <summary>
    /// Start and end are the parametric t in (RadiusX·cos t, RadiusY·sin t) before rotation, so
    /// with unequal radii they differ from the polar angle of the resulting point.
    /// </summary>
    public double StartAngle;

    public double EndAngle;

    /// <summary>
    /// layerIndex and pointIndex go into the inherited depth and index fields; Rotation and both
    /// angles are in radians.
    /// </summary>
    public EllipticalArc(Vector2 center, double rotation, double xradius, double yradius, double startAngle, double endAngle, int layerIndex, int pointIndex) : base()
    {
        Center = center;
        Rotation = rotation;
        RadiusX = xradius;
        RadiusY = yradius;
        StartAngle = startAngle;
        EndAngle = endAngle;
        depth = layerIndex;
        index = pointIndex;
    }

    /// <summary>
    /// Reads the center, rotation, radii, angles, depth and index from the fields and builds the arc.
    /// </summary>
    /// <param name="points">String[] containing the fields of the arc.</param>
    public static EllipticalArc Parse(string[] points)
    {
        // Field 0 is not read. Fields 1 to 9 must be present, or IndexOutOfRangeException is
        // thrown. The decimals use Cultures.Numbers, while depth and index parse with the
        // current culture.
        Vector2 center = new Vector2(double.Parse(points[1], Cultures.Numbers), double.Parse(points[2], Cultures.Numbers));
        // Fields map in order: 3 rotation, 4 and 5 the x and y radii, 6 start angle, 7 end angle,
        // 8 depth, 9 index.
        return new EllipticalArc(center, double.Parse(points[3], Cultures.Numbers), double.Parse(points[4], Cultures.Numbers), double.Parse(points[5], Cultures.Numbers), double.Parse(points[6], Cultures.Numbers), double.Parse(points[7], Cultures.Numbers), int.Parse(points[8]), int.Parse(points[9]));
    }

    public override string ToString()
    {
        List<Vector2> list = new List<Vector2>();
        List<int> list2 = new List<int>();
        Collect(ref list, ref list2, null);
        StringBuilder stringBuilder = new StringBuilder();
        // Collect adds points in pairs, one segment each, so i and i + 1 form a segment; the
        // numbers use the current culture, unlike ToXml.
        for (int i = 0; i < list.Count; i += 2)
        {
            string[] array = new string[9];
            array[0] = ResourceStringLoader.LookupString(1372478864);
            array[1] = list[i].X.ToString();
            array[2] = ResourceStringLoader.LookupString(1372535064);
            array[3] = list[i].Y.ToString();
            array[4] = ResourceStringLoader.LookupString(1372535064);
            array[5] = list[i + 1].X.ToString();
            array[6] = ResourceStringLoader.LookupString(1372535064);
            array[7] = list[i + 1].Y.ToString();
            array[8] = ResourceStringLoader.LookupString(1372535064);
            stringBuilder.Append(string.Concat(array));
        }
        return stringBuilder.ToString();
    }

    public override void AddPoint(Vector2 offset)
    {
        // Only Center moves; the radii, rotation and angles describe the shape and keep their
        // values.
        Center += offset;
    }

    public override void SetScale(double factor)
    {
        // Scaling is about the coordinate origin, not about Center; Rotation and the angles keep
        // their values because a uniform scale leaves them unchanged.
        Center *= factor;
        RadiusX *= factor;
        RadiusY *= factor;
    }

    public override void RotateAround(double angle, Vector2 origin)
    {
        // The rotation moves the center about origin and turns Rotation; the start and end angles
        // are measured in the ellipse's own frame, so they turn with it and the arc keeps its shape.
        Center = Center.RotatedAround(angle, origin);
        Rotation += angle;
    }

    public override void InitStyle(BoundingBox2 box)
    {
        // Both end points always count, even when no axis extreme lies inside the sweep.
        box.Expand(PointAt(StartAngle));
        box.Expand(PointAt(EndAngle));
        // NormalizeAngle yields [0, 2π), so a difference of 2π or more would wrap to a small sweep
        // and is forced to a full turn; start 0 and end 2π give 0 and then 2π.
        double sweep = NormalizeAngle(EndAngle - StartAngle);
        if (EndAngle - StartAngle >= TwoPi)
        {
            sweep = TwoPi;
        }
        double tolerance = 0.0001;
        // C# % keeps the dividend's sign, so a near multiple of π/2 leaves a remainder near 0, π/2
        // or −π/2; here the extremes are taken at quarter turns instead of from tan(Rotation),
        // which is zero or very large.
        if (Math.Abs(Rotation % HalfPi) < tolerance || Math.Abs(Rotation % HalfPi - HalfPi) < tolerance || Math.Abs(Rotation % HalfPi + HalfPi) < tolerance)
        {
            // Each quarter turn is kept only if it lies within the sweep counted from StartAngle;
            // start 0 and end π/2 give sweep π/2, so 0 and π/2 are added and π is not.
            for (double angle = 0.0; angle < TwoPi; angle += HalfPi)
            {
                if (NormalizeAngle(angle - StartAngle) <= sweep)
                {
                    box.Expand(PointAt(angle));
                }
            }
            return;
        }
        // Setting the derivative of x = RadiusX·cos t·cos r − RadiusY·sin t·sin r to zero gives
        // tan t = −(RadiusY/RadiusX)·tan r; Atan gives one solution and adding π the opposite
        // side.
        double extreme = Math.Atan(-RadiusY / RadiusX * Math.Tan(Rotation));
        if (NormalizeAngle(extreme - StartAngle) <= sweep)
        {
            box.Expand(PointAt(extreme));
        }
        extreme += Math.PI;
        if (NormalizeAngle(extreme - StartAngle) <= sweep)
        {
            box.Expand(PointAt(extreme));
        }
        // Likewise the y extremes solve tan t = RadiusY/(RadiusX·tan r), again with a second
        // solution π later.
        extreme = Math.Atan(RadiusY / RadiusX / Math.Tan(Rotation));
        if (NormalizeAngle(extreme - StartAngle) <= sweep)
        {
            box.Expand(PointAt(extreme));
        }
        extreme += Math.PI;
        if (NormalizeAngle(extreme - StartAngle) <= sweep)
        {
            box.Expand(PointAt(extreme));
        }
    }

    public override bool HasContent()
    {
        return false;
    }

    private Vector2 PointAt(double angle)
    {
        // The point on the unrotated ellipse at parametric angle t is turned by Rotation about the
        // origin and then moved to Center.
        Vector2 point = new Vector2(RadiusX * Math.Cos(angle), RadiusY * Math.Sin(angle));
        point.Rotate(Rotation);
        return point + Center;
    }

    private double NormalizeAngle(double angle)
    {
        // The first % leaves a value in (−2π, 2π) with the input's sign, and the second shifts it
        // into [0, 2π); −π/2 becomes 3π/2.
        angle %= TwoPi;
        return (angle + TwoPi) % TwoPi;
    }

    public override XElement ToXml(bool includeIndex, int precision = 5)
    {
        // precision shapes only the Center text; the other numbers use the full Cultures.Numbers
        // formatting.
        string format = ElementBase.HashPrefix(precision);
        // When includeIndex is false the last content entry is null, which LINQ to XML ignores, so
        // no index attribute is written.
        return new XElement(ResourceStringLoader.LookupString(1372478238), new object[]
        {
            new XAttribute(ResourceStringLoader.LookupString(1372557565), Center.Format(format)),
            new XAttribute(ResourceStringLoader.LookupString(1372478663), RadiusX.ToString(Cultures.Numbers)),
            new XAttribute(ResourceStringLoader.LookupString(1372478641), RadiusY.ToString(Cultures.Numbers)),
            new XAttribute(ResourceStringLoader.LookupString(1372478627), Rotation.ToString(Cultures.Numbers)),
            new XAttribute(ResourceStringLoader.LookupString(1372478637), StartAngle.ToString(Cultures.Numbers)),
            new XAttribute(ResourceStringLoader.LookupString(1372478623), EndAngle.ToString(Cultures.Numbers)),
            new XAttribute(ResourceStringLoader.LookupString(1372478876), depth.ToString()),
            includeIndex ? new XAttribute(ResourceStringLoader.LookupString(1372481478), index.ToString()) : null
        });
    }

    internal static EllipticalArc FromXElement(XElement element, int pointIndex)
    {
        // A missing or unparsable depth leaves layerIndex 0, because TryParse sets its out value
        // to 0 on failure; the other attributes are required, and the index comes from pointIndex,
        // not the element.
        int layerIndex = 0;
        if (element.Attribute(ResourceStringLoader.LookupString(1372478876)) != null)
        {
            int.TryParse(element.Attribute(ResourceStringLoader.LookupString(1372478876)).Value, out layerIndex);
        }
        return new EllipticalArc(
            Vector2.Parse(element.Attribute(ResourceStringLoader.LookupString(1372557565)).Value),
            double.Parse(element.Attribute(ResourceStringLoader.LookupString(1372478627)).Value, Cultures.Numbers),
            double.Parse(element.Attribute(ResourceStringLoader.LookupString(1372478663)).Value, Cultures.Numbers),
            double.Parse(element.Attribute(ResourceStringLoader.LookupString(1372478641)).Value, Cultures.Numbers),
            double.Parse(element.Attribute(ResourceStringLoader.LookupString(1372478637)).Value, Cultures.Numbers),
            double.Parse(element.Attribute(ResourceStringLoader.LookupString(1372478623)).Value, Cultures.Numbers),
            layerIndex,
            pointIndex);
    }

    public override void Collect(ref List<Vector2> points, ref List<int> depths, BoundingBox2 bounds)
    {
        // The loop walks φ = π − t from π − EndAngle up to π − StartAngle; negating the x term
        // below turns cos φ back into cos t, so each offset is (RadiusX·cos t, RadiusY·sin t)
        // turned by Rotation, visited from EndAngle back to StartAngle.
        double angle = Math.PI - EndAngle;
        double endAngle = Math.PI - StartAngle;
        // Equal angles, or an end below the start, add a full turn, so equal angles give a whole
        // ellipse; start 0 and end 0 run φ from π to 3π.
        if (angle >= endAngle)
        {
            endAngle += TwoPi;
        }
        double x = Math.Cos(angle) * RadiusX;
        double y = Math.Sin(angle) * RadiusY;
        double cosRotation = Math.Cos(Rotation);
        double sinRotation = Math.Sin(Rotation);
        Vector2 offset = new Vector2(-(cosRotation * x + sinRotation * y), cosRotation * y - sinRotation * x);
        // The step is in radians; with bounds 100 by 50 the extent is 100, so RadiusX 5 (over 2)
        // uses 0.05 and RadiusX 0.05 (under 0.1) uses 0.3.
        double step = 0.15;
        if (bounds != null)
        {
            Vector2 size = bounds.lwx - bounds.lww;
            double extent = Math.Max(size.X, size.Y);
            if (RadiusX > extent * 0.02)
            {
                step = 0.05f;
            }
            else if (RadiusX < extent * 0.001)
            {
                step = 0.3f;
            }
        }
        while (angle < endAngle)
        {
            // Each pass adds two depths and two points, the start and end of one segment, and the
            // last step is clipped to endAngle; a quarter arc at step 0.15 gives 11 segments, 22
            // points.
            depths.Add(depth);
            depths.Add(depth);
            points.Add(Center + offset);
            angle += step;
            if (angle > endAngle)
            {
                angle = endAngle;
            }
            x = Math.Cos(angle) * RadiusX;
            y = Math.Sin(angle) * RadiusY;
            offset = new Vector2(-(cosRotation * x + sinRotation * y), cosRotation * y - sinRotation * x);
            points.Add(Center + offset);
        }
    }
}
