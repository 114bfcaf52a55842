using System.Collections.Generic;
using System.Xml.Linq;

//----------------------------------------------------------------------------------------------
// File:    BezierSurfaceApprox.cs
// brief:   Cubic bezier curve shape with bounding box, XML and segment output
//----------------------------------------------------------------------------------------------
#region Classes

//==============================================================================================
/// <summary>
/// Cubic bezier curve defined by four control points
/// </summary>
//==============================================================================================
internal sealed class BezierCurve : ShapeBase
{
    //   array containing all P_0 - P_3
    public Vector2[] ControlPoints;
    //   Weight of the curve
    public double Weight;


    //==========================================================================================
    /// <summary>
    /// Constructor
    /// </summary>
    //==========================================================================================
    public BezierCurve(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3, int handle, int pid, double p5)
    {
        // The order is P0 to P3; P0 and P3 are the end points.
        ControlPoints = new Vector2[4] { p0, p1, p2, p3 };

        Row = handle;
        Column = pid;
        Weight = p5;
    }

    //==========================================================================================
    /// <summary>
    /// Return the point at parameter t
    /// </summary>
    //==========================================================================================
    protected Vector2 EvaluateAt(double vm)
    {
        // Cubic Bernstein form: for example, at t = 0.5 the weights are 0.125, 0.375, 0.375 and
        // 0.125.
        return ControlPoints[0] * (1.0 - vm) * (1.0 - vm) * (1.0 - vm) + ControlPoints[1] * 3.0 * (1.0 - vm) * (1.0 - vm) * vm + ControlPoints[2] * 3.0 * (1.0 - vm) * vm * vm + ControlPoints[3] * vm * vm * vm;
    }


    //==========================================================================================
    /// <summary>
    /// Adds vector u to each point of the bezier shape
    /// </summary>
    //==========================================================================================
    public override void WriteElement(Vector2 u)
    {
        for (int k = 0; k < 4; k++) ControlPoints[k] += u;
    }


    //==========================================================================================
    /// <summary>
    /// Multiply the points and the weight by v
    /// </summary>
    //==========================================================================================
    public override void WriteNumber(double v)
    {
        // The weight is scaled together with the points, so it stays proportional to the geometry.
        for (int k = 0; k < 4; k++) ControlPoints[k] *= v;
        Weight *= v;
    }


    //==========================================================================================
    /// <summary>
    /// Rotate the points by v around vector u
    /// </summary>
    //==========================================================================================
    public override void RotateAround(double v, Vector2 u)
    {
        for (int k = 0; k < 4; k++)
            ControlPoints[k] = ControlPoints[k].RotatedAround(v, u);
    }


    //==========================================================================================
    /// <summary>
    /// Returns false for bezier shapes
    /// </summary>
    //==========================================================================================
    public override bool IsValid() { return false; }


    //==========================================================================================
    /// <summary>
    /// Helper to solve Bezier Polynome for test against one axis
    /// </summary>
    //==========================================================================================
    private List<double> SolveQuadratic(double cx, double cy, double cz)
    {
        // The coefficients are divided by the smallest nonzero magnitude among them, so the 1e-10
        // thresholds below act on relative sizes.
        double norm = System.Math.Abs(cx);

        if (norm == 0 || (cy != 0 && System.Math.Abs(cy) < norm)) norm = System.Math.Abs(cy);
        if (norm == 0 || (cz != 0 && System.Math.Abs(cz) < norm)) norm = System.Math.Abs(cz);
        // All coefficients are zero when the derivative vanishes on this axis, for example when
        // all control points share the same coordinate, and that case has no roots.
        if (norm < 1e-15)
            return new List<double>();

        //   Normalize data
        cx /= norm; if (System.Math.Abs(cx) < 1e-10) cx = 0;
        cy /= norm; if (System.Math.Abs(cy) < 1e-10) cy = 0;
        cz /= norm; if (System.Math.Abs(cz) < 1e-10) cz = 0;

        //   List containing the solutions
        List<double> list = new List<double>();

        //   Linear equation if a = 0
        if (cx == 0.0)
        {
            // A degree drop with a zero linear term has no roots.
            if (cy == 0)
                return list;
            else
                list.Add(-cz / cy);

            return list;
        }

        //   Check if there is a solution
        double discriminant = (cy * cy) - (4.0 * cx * cz);

        // A near-zero discriminant is snapped to zero so a tangent root yields one solution rather
        // than none.
        if (System.Math.Abs(discriminant) < 1e-10) discriminant = 0;
        if (discriminant < 0.0) return list;

        list.Add((-cy + System.Math.Sqrt(discriminant)) / (2.0 * cx));
        if (discriminant > 0.0)
            list.Add((-cy - System.Math.Sqrt(discriminant)) / (2.0 * cx));

        return list;
    }


    //==========================================================================================
    /// <summary>
    /// Expands the bounding box op by the end points and the extrema of the curve
    /// </summary>
    //==========================================================================================
    public override void InitializeContext(BoundingBox op)
    {
        // The end points are always part of the box; the interior extrema are added below.
        op.Expand(EvaluateAt(0.0));
        op.Expand(EvaluateAt(1.0));

        //   Coefficients of the derivative; its roots in (0, 1) are the extrema in x and y

        Vector2 cd = -(ControlPoints[0] * 3.0) + ControlPoints[1] * 9.0 - ControlPoints[2] * 9.0 + ControlPoints[3] * 3.0;
        // These are a, b and c of the quadratic derivative at² + bt + c, each component taken per
        // axis.
        Vector2 ce = ControlPoints[0] * 6.0 - ControlPoints[1] * 12.0 + ControlPoints[2] * 6.0;
        Vector2 cf = ControlPoints[1] * 3.0 - ControlPoints[0] * 3.0;

        // Only roots strictly inside (0, 1) are used, because the end points were already added.
        foreach (double t in SolveQuadratic(cd.X, ce.X, cf.X))
            if (t > 0 && t < 1) op.Expand(EvaluateAt(t));

        foreach (double t in SolveQuadratic(cd.Y, ce.Y, cf.Y))
            if (t > 0 && t < 1) op.Expand(EvaluateAt(t));
    }


    //==========================================================================================
    /// <summary>
    /// Returns this bezier as XML node
    /// </summary>
    //==========================================================================================
    public override XElement ToXElement(bool parseInt, int precision = 5)
    {
        // The same format string is used for all four points so the precision stays consistent.
        string rnd = ShapeBase.IndentString(precision);

        return new XElement
        (
            StringTable.kjf(1874177287),

            new XAttribute(StringTable.kjf(1874176931), ControlPoints[0].Format(rnd)),
            new XAttribute(StringTable.kjf(1874176854), ControlPoints[1].Format(rnd)),
            new XAttribute(StringTable.kjf(1874176841), ControlPoints[2].Format(rnd)),
            new XAttribute(StringTable.kjf(1874176892), ControlPoints[3].Format(rnd)),
            new XAttribute
                (
                StringTable.kjf(1874176985), Row.ToString()
                ),
            new XAttribute
                (
                StringTable.kjf(1874176879), Weight
                ),

            parseInt ? new XAttribute(StringTable.kjf(1874170387), Column.ToString()) : null
        );
    }


    //==========================================================================================
    /// <summary>
    /// Adds line segments approximating the curve from t = 0 to t = 1
    /// </summary>
    //==========================================================================================
    public override void Tessellate(ref List<Vector2> e, ref List<int> o, BoundingBox @as)
    {
        // Fifty segments of 0.02 each; the half-step margin stops floating-point drift from adding
        // a 51st segment.
        const double by = 0.02;

        //   Get point at specified parameter distance
        for (double @do = 0; @do < 1.0 - (by / 2); @do += by)
        {
            e.Add(EvaluateAt(@do));
            e.Add(EvaluateAt(@do + by));

            // One entry is added for each point, so o stays the same length as e.
            o.Add(Row);
            o.Add(Row);
        }
    }

    //==========================================================================================
    /// <summary>
    /// Contructs bezier from received XElement
    /// </summary>
    //==========================================================================================
    internal static BezierCurve FromXml(System.Xml.Linq.XElement e, int o)
    {
        // A missing or unparsable handle attribute leaves 0.
        int @as = 0;

        if (e.Attribute(StringTable.kjf(1874176985)) != null)
            int.TryParse(e.Attribute(StringTable.kjf(1874176985)).Value, out @as);

        // The point and weight attributes are required; a missing one throws. The weight is parsed
        // with the same culture that Parse uses.
        return new BezierCurve
        (
            Vector2.Parse(e.Attribute(StringTable.kjf(1874176931)).Value),
            Vector2.Parse(e.Attribute(StringTable.kjf(1874176854)).Value),
            Vector2.Parse(e.Attribute(StringTable.kjf(1874176841)).Value),
            Vector2.Parse(e.Attribute(StringTable.kjf(1874176892)).Value),
            @as, o, double.Parse(e.Attribute(StringTable.kjf(1874176879)).Value, Cultures.Numbers)
        );
    }


    //==========================================================================================
    /// <summary>
    /// Initialize the bezier from string
    /// </summary>
    //==========================================================================================
    public static BezierCurve Parse(string[] e)
    {
        // Index 0 is skipped; the input needs at least 12 entries.
        Vector2 p0 = new Vector2(double.Parse(e[1], Cultures.Numbers), double.Parse(e[2], Cultures.Numbers));
        Vector2 p1 = new Vector2(double.Parse(e[3], Cultures.Numbers), double.Parse(e[4], Cultures.Numbers));
        Vector2 p2 = new Vector2(double.Parse(e[5], Cultures.Numbers), double.Parse(e[6], Cultures.Numbers));
        Vector2 p3 = new Vector2(double.Parse(e[7], Cultures.Numbers), double.Parse(e[8], Cultures.Numbers));

        // Unlike the doubles, the integers are parsed with the current culture.
        int handle = int.Parse(e[9]);
        int pid = int.Parse(e[10]);
        double p5 = double.Parse(e[11], Cultures.Numbers);


        return new BezierCurve(p0, p1, p2, p3, handle, pid, p5);
    }


    //==========================================================================================
    /// <summary>
    /// Prints the approximating line segments
    /// </summary>
    //==========================================================================================
    public override string ToString()
    {
        List<Vector2> list = new List<Vector2>();
        List<int> list2 = new List<int>();

        // A null bounding box is passed, which the segment method does not read.
        Tessellate(ref list, ref list2, null);

        System.Text.StringBuilder c6 = new System.Text.StringBuilder();

        // The points come in pairs, each pair being the start and end of one segment.
        for (int k = 0; k < list.Count; k += 2)
        {
            c6.Append(StringTable.kjf(1874177061) + list[k].X.ToString() + StringTable.kjf(1874120500) + list[k].Y.ToString() + StringTable.kjf(1874120500) + list[k + 1].X.ToString() + 
                StringTable.kjf(1874120500) + list[k + 1].Y.ToString() + StringTable.kjf(1874120500));
        }

        return c6.ToString();
    }
}

#endregion
