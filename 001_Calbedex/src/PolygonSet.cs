/*
 * Wraps a set of 2D point loops for polygon boolean operations, offsetting and simplification. The
 * constructors copy shapes or point lists into Vector2D loops and record the largest absolute
 * coordinate. Each operation derives a precision from that value, passes the loops to a
 * PrecisionProcessor or to GeometryScaler, and wraps the resulting loops in a new set. Loops can
 * be read back as PolygonShape objects or as nested Point2D lists.
 */
using System.Linq;

internal sealed class PolygonSet
{
    /// <summary>
    /// Largest absolute X or Y over all loops, never below 1E-09. GetPrecision divides by it, so it
    /// must be recomputed whenever the loops are replaced.
    /// </summary>
    private double maxCoordinate;

    private readonly PointList2 loops = new PointList2(0);

    /// <summary>
    /// Wraps result loops as given and recomputes maxCoordinate for them.
    /// </summary>
    private PolygonSet(PointList2 source)
    {
        loops = source;
        UpdateMaxCoordinate();
    }

    /// <summary>
    /// Each input shape or point list becomes one loop with its vertices in order, even when it has
    /// fewer than three.
    /// </summary>
    public PolygonSet(PolygonShape shape)
    {
        ItemList loop = new ItemList(shape.GetVertices().Count);
        loops.Add(loop);
        foreach (Point2D item in shape.GetVertices())
        {
            loop.Add(new Vector2D(item.X, item.Y));
        }
        UpdateMaxCoordinate();
    }

    public PolygonSet(System.Collections.Generic.List<PolygonShape> shapes)
    {
        foreach (PolygonShape item in shapes)
        {
            ItemList loop = new ItemList(item.GetVertices().Count);
            loops.Add(loop);
            foreach (Point2D item2 in item.GetVertices())
            {
                loop.Add(new Vector2D(item2.X, item2.Y));
            }
        }
        UpdateMaxCoordinate();
    }

    public PolygonSet(System.Collections.Generic.List<Point2D> points)
    {
        ItemList loop = new ItemList(points.Count);
        loops.Add(loop);
        foreach (Point2D item in points)
        {
            loop.Add(new Vector2D(item.X, item.Y));
        }
        UpdateMaxCoordinate();
    }

    public PolygonSet(System.Collections.Generic.List<System.Collections.Generic.List<Point2D>> pointLists)
    {
        foreach (System.Collections.Generic.List<Point2D> item in pointLists)
        {
            ItemList loop = new ItemList(item.Count);
            loops.Add(loop);
            foreach (Point2D item2 in item)
            {
                loop.Add(new Vector2D(item2.X, item2.Y));
            }
        }
        UpdateMaxCoordinate();
    }

    public int PolygonCount()
    {
        // Counts every loop, including those too short for GetPolygon to return.
        return loops.Count();
    }

    private void UpdateMaxCoordinate()
    {
        // Starting at 1E-09 rather than zero keeps the division in GetPrecision finite for an
        // empty set or for one whose points all lie at the origin.
        maxCoordinate = 1E-09;
        foreach (ItemList item in loops)
        {
            foreach (Vector2D item2 in item)
            {
                maxCoordinate = System.Math.Max(maxCoordinate, System.Math.Abs(item2.X));
                maxCoordinate = System.Math.Max(maxCoordinate, System.Math.Abs(item2.Y));
            }
        }
    }

    public PolygonShape GetPolygon(int index)
    {
        // Returns null for an index past the end or for a loop with fewer than three points, so
        // callers must check the result.
        if (loops.Count <= index || loops[index].Count < 3)
        {
            return null;
        }
        PolygonShape shape = new PolygonShape();
        foreach (Vector2D item in loops[index])
        {
            shape.AddVertex(new Point2D(item.X, item.Y));
        }
        return shape;
    }

    public System.Collections.Generic.List<System.Collections.Generic.List<Point2D>> ToNestedPoints()
    {
        // Unlike GetPolygon, this copies every loop, short ones included, and keeps loop order and
        // point order.
        System.Collections.Generic.List<System.Collections.Generic.List<Point2D>> list = [];
        for (int i = 0; i < loops.Count(); i++)
        {
            list.Add([]);
            for (int j = 0; j < loops[i].Count(); j++)
            {
                list[i].Add(new Point2D(loops[i][j].X, loops[i][j].Y));
            }
        }
        return list;
    }

    private static FillRule ToFillRule(int mode)
    {
        // Only mode 2 selects NonZero; 0, 1 and any other value select EvenOdd.
        if (mode == 0)
        {
            return FillRule.EvenOdd;
        }
        if (mode == 1)
        {
            return FillRule.EvenOdd;
        }
        if (mode == 2)
        {
            return FillRule.NonZero;
        }
        return FillRule.EvenOdd;
    }

    private static int GetPrecision(PolygonSet set, int maxPrecision)
    {
        // Caps precision so that maxCoordinate × 10^precision stays at or below 1e12. Example: a
        // largest coordinate of 1500 gives 1e12 / 1500 ≈ 6.67e8, log10 ≈ 8.82 and floor 8, so the
        // result is min(maxPrecision, 8). Coordinates above 1e12 yield a negative precision.
        double scale = 1000000000000.0 / set.maxCoordinate;
        return (int)System.Math.Min(maxPrecision, System.Math.Floor(System.Math.Log10(scale)));
    }

    private static int GetPrecision(PolygonSet first, PolygonSet second, int maxPrecision)
    {
        // Both sets go through one processor, so the larger extent sets the shared precision.
        double largest = System.Math.Max(first.maxCoordinate, second.maxCoordinate);
        double scale = 1000000000000.0 / largest;
        return (int)System.Math.Min(maxPrecision, System.Math.Floor(System.Math.Log10(scale)));
    }

    public PolygonSet Union(PolygonSet other, int fillMode, bool open, int precision)
    {
        PointList2 closedResult = new PointList2(0);
        PointList2 openResult = new PointList2(0);
        precision = GetPrecision(this, other, precision);
        PrecisionProcessor processor = new PrecisionProcessor(precision);
        // The other set is the subject and may be open, while this set is always the closed clip.
        // The operands are therefore taken in the order other, then this.
        processor.AppendRoundedEdges(other.loops, LoopOrientation.Subject, open);
        processor.AppendRoundedEdges(loops, LoopOrientation.Clip, false);
        processor.TryCompute(ClipOperation.Union, ToFillRule(fillMode), closedResult, openResult);
        // When open is set, only the open-path output is kept; otherwise only the closed output is
        // kept.
        if (!open)
        {
            return new PolygonSet(closedResult);
        }
        return new PolygonSet(openResult);
    }

    public PolygonSet Difference(PolygonSet other, int fillMode, bool open, int precision)
    {
        PointList2 closedResult = new PointList2(0);
        PointList2 openResult = new PointList2(0);
        precision = GetPrecision(this, other, precision);
        PrecisionProcessor processor = new PrecisionProcessor(precision);
        processor.AppendRoundedEdges(other.loops, LoopOrientation.Subject, open);
        processor.AppendRoundedEdges(loops, LoopOrientation.Clip, false);
        processor.TryCompute(ClipOperation.Difference, ToFillRule(fillMode), closedResult, openResult);
        if (!open)
        {
            return new PolygonSet(closedResult);
        }
        return new PolygonSet(openResult);
    }

    public PolygonSet Intersect(PolygonSet other, int fillMode, bool open, int precision)
    {
        PointList2 closedResult = new PointList2(0);
        PointList2 openResult = new PointList2(0);
        precision = GetPrecision(this, other, precision);
        PrecisionProcessor processor = new PrecisionProcessor(precision);
        processor.AppendRoundedEdges(other.loops, LoopOrientation.Subject, open);
        processor.AppendRoundedEdges(loops, LoopOrientation.Clip, false);
        processor.TryCompute(ClipOperation.Intersection, ToFillRule(fillMode), closedResult, openResult);
        if (!open)
        {
            return new PolygonSet(closedResult);
        }
        return new PolygonSet(openResult);
    }

    /// <summary>
    /// The precision is capped for this set's own extent before offsetting. 2.0 is passed through
    /// to InflatePaths unchanged.
    /// </summary>
    public PolygonSet Offset(double delta, int precision, aba joinType, bjm endType)
    {
        precision = GetPrecision(this, precision);
        return new PolygonSet(GeometryScaler.InflatePaths(loops, delta, joinType, endType, 2.0, precision));
    }

    public PolygonSet Simplify(int precision)
    {
        precision = GetPrecision(this, precision);
        PointList2 current = loops;
        int previousCount;
        // Each pass unions the current loops with NonZero filling. Passes repeat until a pass
        // leaves the loop count unchanged or yields exactly one loop. Example: 5 loops becoming 3,
        // then 3 again, stops after two passes, and an empty set stops after one pass.
        do
        {
            previousCount = current.Count;
            PointList2 result = new PointList2(0);
            PrecisionProcessor processor = new PrecisionProcessor(precision);
            processor.AppendRoundedEdges(current, LoopOrientation.Subject, false);
            processor.TryCompute(ClipOperation.Union, FillRule.NonZero, result);
            current = result;
        }
        while (current.Count != previousCount && current.Count != 1);
        return new PolygonSet(current);
    }

    public PolygonSet FilterByOrientation(bool keepNegativeArea)
    {
        PointList2 result = new PointList2(0);
        foreach (ItemList item in loops)
        {
            // A loop is kept when its area is negative and keepNegativeArea is true, or when its
            // area is zero or positive and keepNegativeArea is false. A NaN area counts as
            // non-negative.
            if ((!(SignedArea(item) < 0.0)) != keepNegativeArea)
            {
                result.Add(item);
            }
        }
        return new PolygonSet(result);
    }

    private double SignedArea(System.Collections.Generic.List<Vector2D> loop)
    {
        // Uses the shoelace formula, with the modulo joining the last point back to the first.
        // Example: (0,0),(1,0),(1,1),(0,1) sums 0+1+1+0 = 2, giving area 1, and an empty loop
        // gives 0.
        double num = 0.0;
        int i = 0;
        while (i < loop.Count)
        {
            Vector2D current = loop[i];
            Vector2D next = loop[(i + 1) % loop.Count];
            num += current.X * next.Y - next.X * current.Y;
            i++;
        }
        return num / 2.0;
    }
}
