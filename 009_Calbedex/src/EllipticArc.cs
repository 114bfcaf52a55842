/*
 * Holds an elliptical arc as a centre, two radii, a rotation and start and end parameter angles,
 * plus the inherited row and column, read from a string array or XML and written to XML. The
 * transform methods change the fields in place. Tessellate turns the arc into start/end point
 * pairs, which ToString prints. InitializeContext grows a bounding box from the end points and
 * from whichever axis extremes fall on the arc.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Linq;

internal sealed class EllipticArc : ShapeBase
{
    public Vector2 Origin;
    public double RadiusX;
    public double RadiusY;
    public double Rotation;
    public double StartAngle;
    public double EndAngle;

    public EllipticArc(Vector2 origin, double rotation, double radiusX, double radiusY, double startAngle, double endAngle, int row, int column)
    {
        Origin = origin;
        Rotation = rotation;
        RadiusX = radiusX;
        RadiusY = radiusY;
        StartAngle = startAngle;
        EndAngle = endAngle;
        Row = row;
        Column = column;
    }

    /// <summary>
    /// Fields come from indexes 1 to 9: origin X and Y, rotation, X radius, Y radius, start, end,
    /// row, column; index 0 is not read, and a short array or a bad number throws.
    /// </summary>
    public static EllipticArc FromStrings(string[] parts)
    {
        Vector2 origin = new Vector2(double.Parse(parts[1], Cultures.Invariant), double.Parse(parts[2], Cultures.Invariant));
        return new EllipticArc(origin, double.Parse(parts[3], Cultures.Invariant), double.Parse(parts[4], Cultures.Invariant), double.Parse(parts[5], Cultures.Invariant), double.Parse(parts[6], Cultures.Invariant), double.Parse(parts[7], Cultures.Invariant), int.Parse(parts[8]), int.Parse(parts[9]));
    }

    public override string ToString()
    {
        List<Vector2> points = new List<Vector2>();
        List<int> rows = new List<int>();
        this.Tessellate(ref points, ref rows, null);
        StringBuilder builder = new StringBuilder();
        // Steps by two because Tessellate adds points in start/end pairs, so each pass prints one
        // segment.
        for (int i = 0; i < points.Count; i += 2)
        {
            builder.Append(string.Concat(new string[]
            {
                StringTable.Get(1874177061),
                points[i].X.ToString(),
                StringTable.Get(1874120500),
                points[i].Y.ToString(),
                StringTable.Get(1874120500),
                points[i + 1].X.ToString(),
                StringTable.Get(1874120500),
                points[i + 1].Y.ToString(),
                StringTable.Get(1874120500)
            }));
        }
        return builder.ToString();
    }

    public override void WriteElement(Vector2 offset)
    {
        this.Origin += offset;
    }

    /// <summary>
    /// Scales about the coordinate origin and leaves the angles unchanged; factor 2 turns centre
    /// (1,1) with radii 3 and 4 into centre (2,2) with radii 6 and 8.
    /// </summary>
    public override void WriteNumber(double factor)
    {
        this.Origin *= factor;
        this.RadiusX *= factor;
        this.RadiusY *= factor;
    }

    public override void RotateAround(double angle, Vector2 center)
    {
        this.Origin = this.Origin.RotatedAround(angle, center);
        // Start and end angles are measured in the ellipse's own frame, so turning Rotation
        // alone carries the drawn span with the rotated ellipse.
        this.Rotation += angle;
    }

    public override void InitializeContext(BoundingBox bounds)
    {
        bounds.Expand(this.PointAt(this.StartAngle));
        bounds.Expand(this.PointAt(this.EndAngle));
        // Sweep is the counterclockwise span from start to end, in [0, 2π); a raw difference of 2π
        // or more means a full ellipse, since start 0 and end 2π would otherwise normalize to 0.
        double sweep = this.NormalizeAngle(this.EndAngle - this.StartAngle);
        if (this.EndAngle - this.StartAngle >= 6.283185307179586)
        {
            sweep = 6.283185307179586;
        }
        double tolerance = 0.0001;
        double angle;
        // Because % keeps Rotation's sign, a multiple of π/2 within 0.0001 leaves a remainder near
        // 0, π/2 or −π/2. In that case the extremes are at parameters 0, π/2, π and 3π/2, each
        // kept only if its distance from StartAngle is within the sweep, and the tangent formulas
        // below are not used.
        if (Math.Abs(this.Rotation % 1.5707963267948966) < tolerance || (Math.Abs(this.Rotation % 1.5707963267948966 - 1.5707963267948966) < tolerance || Math.Abs(this.Rotation % 1.5707963267948966 + 1.5707963267948966) < tolerance))
        {
            for (angle = 0d; angle < 6.283185307179586; angle += 1.5707963267948966)
            {
                if (this.NormalizeAngle(angle - this.StartAngle) <= sweep)
                {
                    bounds.Expand(this.PointAt(angle));
                }
            }
            return;
        }
        // With x = RX cos t cosθ − RY sin t sinθ, as in Tessellate's offset, dx/dt is zero where
        // tan t = −(RY/RX)·tanθ; adding π gives the opposite side.
        double extreme = Math.Atan(-this.RadiusY / this.RadiusX * Math.Tan(this.Rotation));
        if (this.NormalizeAngle(extreme - this.StartAngle) <= sweep)
        {
            bounds.Expand(this.PointAt(extreme));
        }
        extreme += 3.141592653589793;
        if (this.NormalizeAngle(extreme - this.StartAngle) <= sweep)
        {
            bounds.Expand(this.PointAt(extreme));
        }
        // Likewise, y = RX cos t sinθ + RY sin t cosθ peaks where tan t = (RY/RX)/tanθ.
        extreme = Math.Atan(this.RadiusY / this.RadiusX / Math.Tan(this.Rotation));
        if (this.NormalizeAngle(extreme - this.StartAngle) <= sweep)
        {
            bounds.Expand(this.PointAt(extreme));
        }
        extreme += 3.141592653589793;
        if (this.NormalizeAngle(extreme - this.StartAngle) <= sweep)
        {
            bounds.Expand(this.PointAt(extreme));
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsValid()
    {
        return false;
    }

    private Vector2 PointAt(double angle)
    {
        Vector2 point = new Vector2(this.RadiusX * Math.Cos(angle), this.RadiusY * Math.Sin(angle));
        point.Rotate(this.Rotation);
        return point + this.Origin;
    }

    private double NormalizeAngle(double angle)
    {
        // C# % keeps the dividend's sign, so the first step gives a value in (−2π, 2π) and the
        // second maps it into [0, 2π); for example, −π/2 becomes 3π/2.
        angle %= 6.283185307179586;
        return (angle + 6.283185307179586) % 6.283185307179586;
    }

    public override XElement ToXElement(bool includeColumn, int indent = 5)
    {
        string format = ShapeBase.IndentString(indent);
        // When includeColumn is false, XElement skips the null item, so no column attribute is
        // written.
        return new XElement(StringTable.Get(1874177371), new object[]
        {
            new XAttribute(StringTable.Get(1874093805), this.Origin.Format(format)),
            new XAttribute(StringTable.Get(1874176788), this.RadiusX.ToString(Cultures.Invariant)),
            new XAttribute(StringTable.Get(1874176774), this.RadiusY.ToString(Cultures.Invariant)),
            new XAttribute(StringTable.Get(1874176824), this.Rotation.ToString(Cultures.Invariant)),
            new XAttribute(StringTable.Get(1874176810), this.StartAngle.ToString(Cultures.Invariant)),
            new XAttribute(StringTable.Get(1874176732), this.EndAngle.ToString(Cultures.Invariant)),
            new XAttribute(StringTable.Get(1874176985), this.Row.ToString()),
            includeColumn ? new XAttribute(StringTable.Get(1874170387), this.Column.ToString()) : null
        });
    }

    internal static EllipticArc FromXElement(XElement element, int column)
    {
        // Row is optional and falls back to 0 when it is absent or unparseable; every other
        // attribute must exist, and column comes from the caller.
        int row = 0;
        if (element.Attribute(StringTable.Get(1874176985)) != null)
        {
            int.TryParse(element.Attribute(StringTable.Get(1874176985)).Value, out row);
        }
        return new EllipticArc(Vector2.Parse(element.Attribute(StringTable.Get(1874093805)).Value), double.Parse(element.Attribute(StringTable.Get(1874176824)).Value, Cultures.Invariant), double.Parse(element.Attribute(StringTable.Get(1874176788)).Value, Cultures.Invariant), double.Parse(element.Attribute(StringTable.Get(1874176774)).Value, Cultures.Invariant), double.Parse(element.Attribute(StringTable.Get(1874176810)).Value, Cultures.Invariant), double.Parse(element.Attribute(StringTable.Get(1874176732)).Value, Cultures.Invariant), row, column);
    }

    public override void Tessellate(ref List<Vector2> points, ref List<int> rows, BoundingBox bounds)
    {
        // Angle runs from π − EndAngle up to π − StartAngle, so the arc is walked from EndAngle
        // back to StartAngle. Since cos(π − a) = −cos a, the negated terms below give the same
        // rotated point as RX cos a, RY sin a.
        double angle = 3.141592653589793 - this.EndAngle;
        double endAngle = 3.141592653589793 - this.StartAngle;
        // A start at or past the end wraps by 2π: start 3π/2 with end π/2 covers π, and equal
        // angles give a full loop.
        if (angle >= endAngle)
        {
            endAngle += 6.283185307179586;
        }
        double localX = Math.Cos(angle) * this.RadiusX;
        double localY = Math.Sin(angle) * this.RadiusY;
        double cos = Math.Cos(this.Rotation);
        double sin = Math.Sin(this.Rotation);
        Vector2 offset = default(Vector2);
        offset.X = -(cos * localX + sin * localY);
        offset.Y = cos * localY - sin * localX;
        // The default step is 0.15 radians. With bounds, an X radius above 2% of the larger bounds
        // side uses about 0.05 and one below 0.1% uses about 0.3; for example, extent 1000 with
        // RadiusX 30 gets the finer step.
        double step = 0.15;
        if (bounds != null)
        {
            Vector2 size = bounds.Max - bounds.Min;
            double extent = Math.Max(size.X, size.Y);
            if (this.RadiusX > extent * 0.02)
            {
                step = 0.05000000074505806;
            }
            else if (this.RadiusX < extent * 0.001)
            {
                step = 0.30000001192092896;
            }
        }
        while (angle < endAngle)
        {
            // Each pass appends one segment with a row for each point, so neighbouring segments
            // repeat their shared point; the last step is clamped so the final point lands exactly
            // on the end.
            rows.Add(this.Row);
            rows.Add(this.Row);
            points.Add(this.Origin + offset);
            angle += step;
            if (angle > endAngle)
            {
                angle = endAngle;
            }
            localX = Math.Cos(angle) * this.RadiusX;
            localY = Math.Sin(angle) * this.RadiusY;
            offset.X = -(cos * localX + sin * localY);
            offset.Y = cos * localY - sin * localX;
            points.Add(this.Origin + offset);
        }
    }
}
