/*
 * Keeps a rectangle as two corner points and grows it to cover boxes, points and point sequences,
 * with queries for size, overlap and containment. A new box starts with Min at the largest and Max
 * at the lowest float value, so it is invalid until expanded, and the first Expand call sets both
 * corners to the added point. Intersection may return a box whose Min exceeds Max when the inputs
 * do not overlap, which IsValid reports. The string constructor reads, and ToString and
 * ToInvariantString write, minX, minY, maxX, maxY in that order.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Axis-aligned 2D bounding box. A new box is inverted (empty) until expanded.
/// </summary>
public sealed class BoundingBox : ICloneable, IEquatable<BoundingBox>
{
    public Vector2 Min = new Vector2(float.MaxValue, float.MaxValue);
    public Vector2 Max = new Vector2(-float.MaxValue, -float.MaxValue);

    public BoundingBox()
    {
    }

    public BoundingBox(string text)
    {
        // Splits on spaces and commas and drops empty pieces, so "0, 0, 4, 2" gives four numbers.
        // Fewer than four throws, and any after the fourth are ignored.
        string[] parts = text.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
        Min.X = double.Parse(parts[0], Cultures.Numbers);
        Min.Y = double.Parse(parts[1], Cultures.Numbers);
        Max.X = double.Parse(parts[2], Cultures.Numbers);
        Max.Y = double.Parse(parts[3], Cultures.Numbers);
    }

    public BoundingBox(Vector2 min, Vector2 max)
    {
        // Builds new Vector2 values from the coordinates rather than storing the passed-in
        // arguments.
        Min = new Vector2(min.X, min.Y);
        Max = new Vector2(max.X, max.Y);
    }

    public Vector2 Center()
    {
        return (Min + Max) * 0.5;
    }

    public Vector2 Size()
    {
        return new Vector2(Max.X - Min.X, Max.Y - Min.Y);
    }

    public double LargestDimension()
    {
        // On a box that was never expanded both sizes are negative, so this returns a negative
        // number.
        return Math.Max(Size().X, Size().Y);
    }

    public double SmallestDimension()
    {
        return Math.Min(Size().X, Size().Y);
    }

    public List<Vector2> Corners()
    {
        // The corners go round the edge of the rectangle starting at Min: (minX,minY),
        // (maxX,minY), (maxX,maxY), (minX,maxY).
        List<Vector2> corners = new List<Vector2>();
        corners.Add(Min);
        corners.Add(new Vector2(Max.X, Min.Y));
        corners.Add(Max);
        corners.Add(new Vector2(Min.X, Max.Y));
        return corners;
    }

    public bool Equals(BoundingBox other)
    {
        if (other == null)
            return false;

        // Each coordinate must differ by less than a very small fixed tolerance, and the four
        // results are combined with non-short-circuit AND.
        bool minX = Math.Abs(other.Min.X - Min.X) < 2.802596928649634E-45;
        bool minY = Math.Abs(other.Min.Y - Min.Y) < 2.802596928649634E-45;
        bool maxX = Math.Abs(other.Max.X - Max.X) < 2.802596928649634E-45;
        bool maxY = Math.Abs(other.Max.Y - Max.Y) < 2.802596928649634E-45;
        return minX & minY & maxX & maxY;
    }

    public bool IsValid()
    {
        if (!(Min.X <= Max.X))
            return false;

        return Min.Y <= Max.Y;
    }

    public override string ToString()
    {
        return Min.X.ToString(StringTable.kjf(1874174006), Cultures.Numbers)
            + StringTable.kjf(1874082313)
            + Min.Y.ToString(StringTable.kjf(1874174006), Cultures.Numbers)
            + StringTable.kjf(1874082313)
            + Max.X.ToString(StringTable.kjf(1874174006), Cultures.Numbers)
            + StringTable.kjf(1874082313)
            + Max.Y.ToString(StringTable.kjf(1874174006), Cultures.Numbers);
    }

    public string ToInvariantString()
    {
        return Min.X.ToString(StringTable.kjf(1874172443), Cultures.Numbers)
            + StringTable.kjf(1874082313)
            + Min.Y.ToString(StringTable.kjf(1874172443), Cultures.Numbers)
            + StringTable.kjf(1874082313)
            + Max.X.ToString(StringTable.kjf(1874172443), Cultures.Numbers)
            + StringTable.kjf(1874082313)
            + Max.Y.ToString(StringTable.kjf(1874172443), Cultures.Numbers);
    }

    /// <summary>
    /// An empty other box leaves this box unchanged, because its Min is larger and its Max smaller
    /// than any coordinate within float range.
    /// </summary>
    public void Expand(BoundingBox other)
    {
        Min.X = Math.Min(Min.X, other.Min.X);
        Min.Y = Math.Min(Min.Y, other.Min.Y);
        Max.X = Math.Max(Max.X, other.Max.X);
        Max.Y = Math.Max(Max.Y, other.Max.Y);
    }

    public void Expand(Vector2 point)
    {
        Min.X = Math.Min(Min.X, point.X);
        Max.X = Math.Max(Max.X, point.X);
        Min.Y = Math.Min(Min.Y, point.Y);
        Max.Y = Math.Max(Max.Y, point.Y);
    }

    public void Expand(double x, double y)
    {
        Min.X = Math.Min(Min.X, x);
        Max.X = Math.Max(Max.X, x);
        Min.Y = Math.Min(Min.Y, y);
        Max.Y = Math.Max(Max.Y, y);
    }

    public void Expand(IEnumerable<Vector2> points)
    {
        foreach (Vector2 point in points)
        {
            Expand(point);
        }
    }

    /// <summary>
    /// Same per-point update as Expand(Vector2), written out for Float2 values.
    /// </summary>
    public void Expand(IEnumerable<Float2> points)
    {
        foreach (Float2 point in points)
        {
            Min.X = Math.Min(Min.X, point.X);
            Max.X = Math.Max(Max.X, point.X);
            Min.Y = Math.Min(Min.Y, point.Y);
            Max.Y = Math.Max(Max.Y, point.Y);
        }
    }

    /// <summary>
    /// Scales the box about its center.
    /// </summary>
    public void Scale(double factor)
    {
        // The center is taken once, before either corner moves. For example, box (0,0)-(2,2) with
        // factor 2 has center (1,1) and becomes (-1,-1)-(3,3). A negative factor leaves Min above
        // Max.
        Vector2 center = Center();
        Min = (Min - center) * factor + center;
        Max = (Max - center) * factor + center;
    }

    public bool Intersects(BoundingBox other)
    {
        // The comparisons are strict, so boxes that only share an edge, such as x ranges 0-2 and
        // 2-4, do not intersect.
        if (Min.X < other.Max.X && Max.X > other.Min.X && Min.Y < other.Max.Y)
            return Max.Y > other.Min.Y;

        return false;
    }

    public static BoundingBox Intersection(BoundingBox first, BoundingBox second)
    {
        // For example, x ranges 0-2 and 3-5 give Min.X 3 and Max.X 2, which is an invalid box and
        // not null.
        return new BoundingBox(
            new Vector2(Math.Max(first.Min.X, second.Min.X), Math.Max(first.Min.Y, second.Min.Y)),
            new Vector2(Math.Min(first.Max.X, second.Max.X), Math.Min(first.Max.Y, second.Max.Y)));
    }

    public bool Contains(BoundingBox other)
    {
        // The comparisons are inclusive, so a box contains an identical box, and Contains(Vector2)
        // below likewise counts points on the border.
        if (Min.X <= other.Min.X && Max.X >= other.Max.X && Min.Y <= other.Min.Y)
            return Max.Y >= other.Max.Y;

        return false;
    }

    public bool Contains(Vector2 point)
    {
        if (point.X >= Min.X && point.X <= Max.X && point.Y >= Min.Y)
            return point.Y <= Max.Y;

        return false;
    }

    public BoundingBox Copy()
    {
        BoundingBox copy = new BoundingBox();
        copy.Max = Max;
        copy.Min = Min;
        return copy;
    }

    object ICloneable.Clone()
    {
        return Copy();
    }
}
