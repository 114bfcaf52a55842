/*
 * Models a circular arc by start, end and center points and converts it to line segments, XML and
 * text records. Collect, GetMidpoint and ToArcSegment walk from the start angle toward increasing
 * angle to the end angle, adding a full turn when the end angle is not greater. Translation,
 * scaling and rotation move all three points alike, and ToString builds on Collect.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Linq;

internal sealed class ArcShape : ElementBase
{
    #region members

    /// <summary>
    /// Collect, GetMidpoint and ToArcSegment take the radius as the mean of the start and end
    /// distances from Center, so these need not match.
    /// </summary>
    public Vector2 StartPoint;
    public Vector2 EndPoint;
    public Vector2 Center;

    #endregion

    #region constructors

    public ArcShape(Vector2 start, Vector2 end, Vector2 center, int depth, int index, uint? parentId = null)
    {
        StartPoint = start;
        EndPoint = end;
        Center = center;
        this.depth = depth;
        this.index = index;
        this.parentId = parentId;
    }

    #endregion

    public override void AddPoint(Vector2 delta)
    {
        StartPoint += delta;
        EndPoint += delta;
        Center += delta;
    }

    public override void SetScale(double ratio)
    {
        StartPoint *= ratio;
        EndPoint *= ratio;
        Center *= ratio;
    }

    /// <summary>
    /// Grows bounds by both end points and by each axis extreme (angles 0, π/2, π, 3π/2 around
    /// Center) that falls inside the sweep. The radius here comes from StartPoint alone.
    /// </summary>
    public override void InitStyle(BoundingBox2 bounds)
    {
        bounds.Include(StartPoint);
        bounds.Include(EndPoint);

        Vector2 radiusVector = StartPoint - Center;
        double radius = radiusVector.Length();
        double startAngle = GetAngle(StartPoint);
        double endAngle = GetAngle(EndPoint);

        // When the cross product of (start − midpoint) and (end − midpoint) has positive Z, the
        // two angles are swapped before the sweep is measured.
        Vector32 fromMid = new Vector32(StartPoint.X - GetMidpoint().X, StartPoint.Y - GetMidpoint().Y, 0d);
        Vector32 toMid = new Vector32(EndPoint.X - GetMidpoint().X, EndPoint.Y - GetMidpoint().Y, 0d);
        if (Vector32.Cross(fromMid, toMid).Z > 0d)
        {
            double swap = startAngle;
            startAngle = endAngle;
            endAngle = swap;
        }

        // Sweep wrapped into [0, 2π): start 3π/2 and end π/2 give (π/2 − 3π/2 + 2π) % 2π = π.
        // Coinciding end points count as a full circle.
        double sweep = (endAngle - startAngle + 2 * Math.PI) % (2 * Math.PI);
        if (StartPoint == EndPoint)
            sweep = 2 * Math.PI;

        for (double angle = 0d; angle < 2 * Math.PI; angle += Math.PI / 2)
        {
            // An extreme is inside when its offset from startAngle, wrapped the same way, is at
            // most sweep: with start 0 and sweep π/2, angles 0 and π/2 qualify but π and 3π/2 do
            // not.
            if ((angle - startAngle + 2 * Math.PI) % (2 * Math.PI) <= sweep)
                bounds.Include(Center + new Vector2(radius * Math.Cos(angle), radius * Math.Sin(angle)));
        }
    }

    public override void Transform(double angle, Vector2 origin)
    {
        StartPoint = StartPoint.Transform(angle, origin);
        EndPoint = EndPoint.Transform(angle, origin);
        Center = Center.Transform(angle, origin);
    }

    public override bool HasContent()
    {
        return false;
    }

    #region private method

    /// <summary>
    /// Returns an angle in [0, 2*PI), shifted by PI when the dot-product test on the unit vector
    /// is not positive.
    /// </summary>
    private double GetAngle(Vector2 pt)
    {
        Vector2 v = pt - Center;
        v.Normalize();

        double ret = (Math.Atan2(v.Y, v.X) + 2 * Math.PI) % (2 * Math.PI);
        if (Vector2.Dot(v, new Vector2(Math.Cos(ret), Math.Sin(ret))) > 0)
            return ret;
        return (ret + Math.PI) % (2 * Math.PI);
    }

    #endregion private method

    #region serialization

    public override string ToString()
    {
        List<Vector2> vs = new List<Vector2>();
        List<int> ols = new List<int>();
        Collect(ref vs, ref ols, null);

        StringBuilder sb = new StringBuilder();
        // Collect ran without bounds, so it used its default 0.15 rad step; each vertex pair
        // becomes one entry of four coordinates between looked-up strings, formatted by default
        // ToString in the current culture.
        for (int i = 0; i < vs.Count; i += 2)
        {
            sb.Append(string.Concat(new string[]
            {
                ResourceStringLoader.LookupString(1372478864),
                vs[i].X.ToString(),
                ResourceStringLoader.LookupString(1372535064),
                vs[i].Y.ToString(),
                ResourceStringLoader.LookupString(1372535064),
                vs[i + 1].X.ToString(),
                ResourceStringLoader.LookupString(1372535064),
                vs[i + 1].Y.ToString(),
                ResourceStringLoader.LookupString(1372535064)
            }));
        }
        return sb.ToString();
    }

    /// <summary>
    /// Classic document format serialization.
    /// </summary>
    /// <param name="s">r: handle, startpoint, endpoint, center, oid, ix</param>
    public static ArcShape Parse(string[] s)
    {
        // Reads indexes 1 to 8, so s needs nine entries. Coordinates parse with Cultures.Numbers,
        // the two integers with the current culture, and parentId is always null.
        return new ArcShape(
            new Vector2(double.Parse(s[1], Cultures.Numbers), double.Parse(s[2], Cultures.Numbers)),
            new Vector2(double.Parse(s[3], Cultures.Numbers), double.Parse(s[4], Cultures.Numbers)),
            new Vector2(double.Parse(s[5], Cultures.Numbers), double.Parse(s[6], Cultures.Numbers)),
            Int32.Parse(s[7]), Int32.Parse(s[8]), null
            );
    }

    public override XElement ToXml(bool useWidth, int prec = 5)
    {
        // LINQ to XML skips null content, so the index attribute appears only when useWidth is set
        // and the parent attribute only when parentId has a value.
        string fmt = ElementBase.HashPrefix(prec);
        return new XElement(ResourceStringLoader.LookupString(1372478224),
            new XAttribute(ResourceStringLoader.LookupString(1372482302), StartPoint.ToString(fmt)),
            new XAttribute(ResourceStringLoader.LookupString(1372482282), EndPoint.ToString(fmt)),
            new XAttribute(ResourceStringLoader.LookupString(1372557565), Center.ToString(fmt)),
            new XAttribute(ResourceStringLoader.LookupString(1372478876), depth.ToString()),
            useWidth ? new XAttribute(ResourceStringLoader.LookupString(1372481478), index.ToString()) : null,
            parentId.HasValue ? new XAttribute(ResourceStringLoader.LookupString(1372485608), parentId.Value) : null
            );
    }

    internal static ArcShape FromXml(XElement el, int ix)
    {
        // Depth is optional: when missing or unparsable, oid stays 0. The three point attributes
        // are required, and the index comes from ix, not from the XML.
        int oid = 0;
        if (el.Attribute(ResourceStringLoader.LookupString(1372478876)) != null)
            int.TryParse(el.Attribute(ResourceStringLoader.LookupString(1372478876)).Value, out oid);
        var result = new ArcShape(
            Vector2.Parse(el.Attribute(ResourceStringLoader.LookupString(1372482302)).Value),
            Vector2.Parse(el.Attribute(ResourceStringLoader.LookupString(1372482282)).Value),
            Vector2.Parse(el.Attribute(ResourceStringLoader.LookupString(1372557565)).Value),
            oid, ix,
            null
            );
        if (el.Attribute(ResourceStringLoader.LookupString(1372485608)) != null)
            result.parentId = uint.Parse(el.Attribute(ResourceStringLoader.LookupString(1372485608)).Value);
        return result;
    }

    #endregion serialization

    /// <summary>
    /// Appends the arc as segments: each step adds two vertices to vlist and depth twice to oids,
    /// keeping both lists parallel.
    /// </summary>
    public override void Collect(ref List<Vector2> vlist, ref List<int> oids, BoundingBox2 bounds)
    {
        #region wrap adaptive

        Vector2 s = StartPoint - Center;
        Vector2 e = EndPoint - Center;
        Vector2 current = s;
        double start = Math.Atan2(s.Y, s.X);
        double end = Math.Atan2(e.Y, e.X);
        double r = (s.Length() + e.Length()) * 0.5;
        double angle = start;
        double dt = 0.15f;

        // Wrapping by about 2π makes the walk go through increasing angles. With zero radius both
        // Atan2 results are 0 and no wrap happens, so nothing is emitted.
        if (start >= end)
        {
            if (r > 0d)
                end += 6.2831855f;
        }

        if (bounds != null)
        {
            Vector2 size = bounds.Max - bounds.Min;
            double extent = Math.Max(size.X, size.Y);
            // Arcs larger than 2% of the larger bounds side get a tolerance-based step capped at
            // 0.05 rad; arcs under 0.1% get 0.3 rad; others keep 0.15.
            if (r > extent * 0.02)
            {
                double tolerance = 0.01;
                // The step is the angle whose chord strays at most tolerance from the circle. For
                // r = 1000: 2·0.99999² − 1 ≈ 0.99996 and acos ≈ 0.0089 rad. For r = 10 it is ≈
                // 0.089, so the 0.05 cap applies.
                if (tolerance < r)
                    dt = Math.Min(0.05, Math.Acos(2d * (r - tolerance) * (r - tolerance) / (r * r) - 1d));
            }
            else if (r < extent * 0.001)
            {
                dt = 0.3f;
            }
        }

        #endregion

        while (angle < end)
        {
            oids.Add(depth);
            oids.Add(depth);
            vlist.Add(Center + current);
            angle += dt;
            // Inner points lie on the mean radius and pass through a float cast; the last one
            // snaps to e, so the final vertex equals EndPoint.
            if (angle < end)
            {
                current.X = (float)(Math.Cos(angle) * r);
                current.Y = (float)(Math.Sin(angle) * r);
            }
            else
            {
                current = e;
            }
            vlist.Add(Center + current);
        }
    }

    public Vector2 GetMidpoint()
    {
        Vector2 s = StartPoint - Center;
        Vector2 e = EndPoint - Center;
        double start = Math.Atan2(s.Y, s.X);
        double end = Math.Atan2(e.Y, e.X);
        double r = (s.Length() + e.Length()) * 0.5;
        // Uses the same wrap as Collect: start π/2 and end 0 make end 2π, so the midpoint lies at
        // 5π/4.
        if (start >= end)
            end += Math.PI * 2;

        double middle = (start + end) / 2d;
        return Center + new Vector2(Math.Cos(middle) * r, Math.Sin(middle) * r);
    }

    public EllipticalArc ToArcSegment()
    {
        Vector2 s = StartPoint - Center;
        Vector2 e = EndPoint - Center;
        double r = (s.Length() + e.Length()) * 0.5;
        double start = Math.Atan2(s.Y, s.X);
        double end = Math.Atan2(e.Y, e.X);
        if (start >= end)
            end += 6.2831855f;

        // Both radii equal the mean radius; the 0 argument and the wrapped angles go to
        // EllipticalArc together with depth and index.
        return new EllipticalArc(Center, 0, r, r, start, end, depth, index);
    }
}
