/*
 * Stores a circular arc as Start, End and Center points and derives its radius and angles from
 * them when needed, treating the arc as running counterclockwise from Start to End. The transform
 * overrides move, scale or rotate all three points together, so the derived shape stays
 * consistent. Tessellate turns the arc into pairs of segment endpoints, with one row entry per
 * point, and ToString reads those pairs back. InitializeContext grows a bounding box by both
 * endpoints and by any axis extreme that the sweep covers. The parsing methods rebuild an instance
 * from split text fields or XML attributes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Linq;

internal sealed class ArcEntity : ShapeBase
{
    #region Class - Constants
    private const double FullTurn = 2 * Math.PI;
    private const double QuarterTurn = Math.PI / 2;
    /// <summary>
    /// This is 2π rounded to float precision and widened back to double, so it is slightly larger
    /// than FullTurn. Tessellate and ToArc wrap angles with it, while GetMidpoint and
    /// InitializeContext wrap with FullTurn.
    /// </summary>
    private const double FullTurnSingle = (float)(2 * Math.PI);
    #endregion

    #region Class - Fields
    /// <summary>
    /// Start, End and Center are public mutable fields and the radius is never stored, so moving
    /// one point without the others changes the derived radius and angles.
    /// </summary>
    public Vector2 Start;

    public Vector2 End;

    public Vector2 Center;
    #endregion

    #region Class - Constructor
    public ArcEntity(Vector2 start, Vector2 end, Vector2 center, int row, int column, uint? version = null)
    {
        Start = start;
        End = end;
        Center = center;
        Row = row;
        Column = column;
        Version = version;
    }
    #endregion

    #region Class - Override Methods
    public override void WriteElement(Vector2 offset)
    {
        Start += offset;
        End += offset;
        Center += offset;
    }

    /// <summary>
    /// Every point is multiplied, including Center, so the arc is scaled about the origin rather
    /// than about its own center.
    /// </summary>
    public override void WriteNumber(double factor)
    {
        Start *= factor;
        End *= factor;
        Center *= factor;
    }

    public override void InitializeContext(BoundingBox bounds)
    {
        bounds.Expand(Start);
        bounds.Expand(End);

        // The radius here comes from Start alone, whereas Tessellate and GetMidpoint average the
        // Start and End distances.
        Vector2 radiusVector = Start - Center;
        double radius = radiusVector.Length();
        double startAngle = GetAngle(Start);
        double endAngle = GetAngle(End);

        Vector2 midpoint = GetMidpoint();
        Vector32 toStart = new Vector32(Start.X - midpoint.X, Start.Y - midpoint.Y, 0d);
        Vector32 toEnd = new Vector32(End.X - GetMidpoint().X, End.Y - GetMidpoint().Y, 0d);
        // The sign of the cross product decides whether the angles are swapped. For a unit quarter
        // arc from (1,0) to (0,1), the midpoint is (0.707,0.707) and Z is about -0.414, so the
        // order is kept.
        if (Vector32.Cross(toStart, toEnd).Z > 0d)
        {
            double swap = startAngle;
            startAngle = endAngle;
            endAngle = swap;
        }

        // Sweep is the counterclockwise angle from startAngle to endAngle, in the range [0, 2π).
        // Coinciding endpoints would give 0, so they are treated as a full circle instead.
        double sweep = (endAngle - startAngle + FullTurn) % FullTurn;
        if (Start == End)
        {
            sweep = FullTurn;
        }

        // This tests the four axis directions 0, π/2, π and 3π/2, and each one inside the sweep is
        // an extreme point of the arc. The quarter arc above adds (1,0) and (0,1) and skips the
        // other two.
        for (double angle = 0d; angle < FullTurn; angle += QuarterTurn)
        {
            if ((angle - startAngle + FullTurn) % FullTurn <= sweep)
            {
                bounds.Expand(Center + new Vector2(radius * Math.Cos(angle), radius * Math.Sin(angle)));
            }
        }
    }

    public override void RotateAround(double angle, Vector2 pivot)
    {
        Start = Start.RotatedAround(angle, pivot);
        End = End.RotatedAround(angle, pivot);
        Center = Center.RotatedAround(angle, pivot);
    }

    public override bool IsValid()
    {
        return false;
    }

    /// <summary>
    /// Tessellate is called without bounds, so the default step applies. The points are read two at
    /// a time because every pass of its loop adds exactly one from/to pair.
    /// </summary>
    public override string ToString()
    {
        List<Vector2> points = new List<Vector2>();
        List<int> rows = new List<int>();
        Tessellate(ref points, ref rows, null);

        StringBuilder builder = new StringBuilder();
        for (int index = 0; index < points.Count; index += 2)
        {
            Vector2 from = points[index];
            Vector2 to = points[index + 1];
            builder.Append(string.Concat(new string[]
            {
                "",
                from.X.ToString(),
                "",
                from.Y.ToString(),
                "",
                to.X.ToString(),
                "",
                to.Y.ToString(),
                ""
            }));
        }
        return builder.ToString();
    }

    /// <summary>
    /// The precision is turned into a format string by IndentString. The Column and Version
    /// attributes drop out when not requested or absent, because XElement skips null content.
    /// </summary>
    public override XElement ToXElement(bool includeColumn, int precision = 5)
    {
        string format = IndentString(precision);

        return new XElement("",
            new XAttribute("", Start.Format(format)),
            new XAttribute("", End.Format(format)),
            new XAttribute("", Center.Format(format)),
            new XAttribute("", Row.ToString()),
            includeColumn ? new XAttribute("", Column.ToString()) : null,
            Version.HasValue ? new XAttribute("", Version.Value) : null);
    }

    /// <summary>
    /// Each pass of the loop adds one segment, made of two points and two copies of Row, so rows
    /// stays index-aligned with points.
    /// </summary>
    public override void Tessellate(ref List<Vector2> points, ref List<int> rows, BoundingBox bounds)
    {
        Vector2 startVector = Start - Center;
        Vector2 endVector = End - Center;
        Vector2 current = startVector;
        double startAngle = Math.Atan2(startVector.Y, startVector.X);
        double endAngle = Math.Atan2(endVector.Y, endVector.X);
        double radius = (startVector.Length() + endVector.Length()) * 0.5;
        double angle = startAngle;
        double step = 0.15f;

        // Moving endAngle past startAngle makes the walk go counterclockwise from Start to End,
        // and equal endpoints become a full turn. A zero radius leaves both angles at 0 and
        // produces no segments.
        if (startAngle >= endAngle && radius > 0d)
        {
            endAngle += FullTurnSingle;
        }

        if (bounds != null)
        {
            Vector2 size = bounds.Max - bounds.Min;
            double extent = Math.Max(size.X, size.Y);
            // Arcs that are large relative to the box use a chord-tolerance step, 2·acos(1 − t/r)
            // with t = 0.01, capped at 0.05 rad. For r = 100 this gives about 0.028 rad. For r = 1
            // it gives about 0.284 rad, so the cap applies.
            if (radius > extent * 0.02)
            {
                double tolerance = 0.01;
                if (tolerance < radius)
                {
                    step = Math.Min(0.05, Math.Acos(2d * (radius - tolerance) * (radius - tolerance) / (radius * radius) - 1d));
                }
            }
            else if (radius < extent * 0.001)
            {
                step = 0.3f;
            }
        }

        while (angle < endAngle)
        {
            rows.Add(Row);
            rows.Add(Row);
            points.Add(Center + current);

            angle += step;
            // Intermediate points use the averaged radius. Once the step reaches or passes
            // endAngle, the point snaps to endVector, so the last segment ends exactly on End.
            if (angle < endAngle)
            {
                current.X = (float)(Math.Cos(angle) * radius);
                current.Y = (float)(Math.Sin(angle) * radius);
            }
            else
            {
                current = endVector;
            }
            points.Add(Center + current);
        }
    }
    #endregion

    #region Class - Methods
    /// <summary>
    /// Adding a full turn maps Atan2's (−π, π] result into [0, 2π). If the unit vector for that
    /// angle points against the direction, the opposite angle is returned instead.
    /// </summary>
    private double GetAngle(Vector2 point)
    {
        Vector2 direction = point - Center;
        direction.Normalize();

        double angle = (Math.Atan2(direction.Y, direction.X) + FullTurn) % FullTurn;
        if (Vector2.Dot(direction, new Vector2(Math.Cos(angle), Math.Sin(angle))) > 0d)
        {
            return angle;
        }
        return (angle + Math.PI) % FullTurn;
    }

    /// <summary>
    /// parts[0] is not read. parts[1] to parts[6] hold the Start, End and Center coordinates in
    /// invariant culture, and parts[7] and parts[8] hold the row and column. A short array or an
    /// unparsable field throws.
    /// </summary>
    public static ArcEntity Parse(string[] parts)
    {
        Vector2 start = new Vector2(double.Parse(parts[1], Cultures.Invariant), double.Parse(parts[2], Cultures.Invariant));
        Vector2 end = new Vector2(double.Parse(parts[3], Cultures.Invariant), double.Parse(parts[4], Cultures.Invariant));
        Vector2 center = new Vector2(double.Parse(parts[5], Cultures.Invariant), double.Parse(parts[6], Cultures.Invariant));

        return new ArcEntity(start, end, center, int.Parse(parts[7]), int.Parse(parts[8]));
    }

    /// <summary>
    /// Row stays 0 when its attribute is missing or fails TryParse. The column comes from the
    /// caller, and Version stays null unless its attribute exists.
    /// </summary>
    internal static ArcEntity FromXml(XElement element, int column)
    {
        int row = 0;
        if (element.Attribute("") != null)
        {
            int.TryParse(element.Attribute("").Value, out row);
        }

        ArcEntity arc = new ArcEntity(
            Vector2.Parse(element.Attribute("").Value),
            Vector2.Parse(element.Attribute("").Value),
            Vector2.Parse(element.Attribute("").Value),
            row,
            column);

        if (element.Attribute("") != null)
        {
            arc.Version = uint.Parse(element.Attribute("").Value);
        }
        return arc;
    }

    /// <summary>
    /// Returns the point halfway along the counterclockwise sweep, at the averaged radius. Start 0
    /// and end π/2 give π/4. Start π/2 and end 0 wrap the end to 2π and give 5π/4.
    /// </summary>
    public Vector2 GetMidpoint()
    {
        Vector2 startVector = Start - Center;
        Vector2 endVector = End - Center;
        double startAngle = Math.Atan2(startVector.Y, startVector.X);
        double endAngle = Math.Atan2(endVector.Y, endVector.X);
        double radius = (startVector.Length() + endVector.Length()) * 0.5;

        if (startAngle >= endAngle)
        {
            endAngle += FullTurn;
        }

        double middleAngle = (startAngle + endAngle) / 2d;
        return Center + new Vector2(Math.Cos(middleAngle) * radius, Math.Sin(middleAngle) * radius);
    }

    /// <summary>
    /// Passes Center, the averaged radius twice and the same wrapped angles that Tessellate uses,
    /// along with Row and Column.
    /// </summary>
    public EllipticArc ToArc()
    {
        Vector2 startVector = Start - Center;
        Vector2 endVector = End - Center;
        double radius = (startVector.Length() + endVector.Length()) * 0.5;
        double startAngle = Math.Atan2(startVector.Y, startVector.X);
        double endAngle = Math.Atan2(endVector.Y, endVector.X);

        if (startAngle >= endAngle)
        {
            endAngle += FullTurnSingle;
        }

        return new EllipticArc(Center, 0d, radius, radius, startAngle, endAngle, Row, Column);
    }
    #endregion
}
