/*
 * An axis-aligned rectangle stored as its min and max corners, with queries for size, center,
 * containment, overlap and its four corners.
 */
using System;

internal struct BoundingBox3
{
    public double MinX;
    public double MinY;
    public double MaxX;
    public double MaxY;

    public BoundingBox3(double minX, double minY, double maxX, double maxY)
    {
        MinX = minX;
        MinY = minY;
        MaxX = maxX;
        MaxY = maxY;
    }

    public BoundingBox3(BoundingBox3 box)
    {
        MinX = box.MinX;
        MinY = box.MinY;
        MaxX = box.MaxX;
        MaxY = box.MaxY;
    }

    /// <summary>
    /// True gives a zero box at the origin; false gives an inverted box whose width and height are
    /// hugely negative, so IsEmpty reports both as empty and only the starting field values differ.
    /// </summary>
    public BoundingBox3(bool b)   // hackish for empty vs. undefined.
    {
        if (b)
        {
            MinX = 0.0;
            MinY = 0.0;
            MaxX = 0.0;
            MaxY = 0.0;
        }
        else
        {
            MinX = double.MaxValue;
            MinY = double.MaxValue;
            MaxX = double.MinValue;
            MaxY = double.MinValue;
        }
    }
    public double GetWidth()
    {
        return MaxX - MinX;
    }
    /// <summary>
    /// Only the max edge moves, so MinX stays put and a negative d leaves an empty box.
    /// </summary>
    public void SetWidth(double d)
    {
        MaxX = MinX + d;
    }

    public double GetHeight()
    {
        return MaxY - MinY;
    }

    public void SetHeight(double d)
    {
        MaxY = MinY + d;
    }

    /// <summary>
    /// Zero or negative extent on either axis counts as empty, so a 5 by 0 box is empty.
    /// </summary>
    public bool IsEmpty()
    {
        if (MaxY <= MinY)
        {
            return true;
        }
        return MaxX <= MinX;
    }

    public Vector2D GetCenter()
    {
        return new Vector2D((MinX + MaxX) / 2.0, (MinY + MaxY) / 2.0);
    }

    public bool Contains(Vector2D point)
    {
        // The comparisons are strict, so a point on an edge is outside. The box overload below is
        // inclusive, so a box contains itself.
        return point.X > MinX && point.X < MaxX && point.Y > MinY && point.Y < MaxY;
    }

    public bool Contains(BoundingBox3 box)
    {
        return box.MinX >= MinX && box.MaxX <= MaxX && box.MinY >= MinY && box.MaxY <= MaxY;
    }
    public bool Intersects(BoundingBox3 box)
    {
        // On each axis the larger min must fall below the smaller max. Boxes that only touch, such
        // as X spans [0,1] and [1,2], do not intersect.
        if (!(Math.Max(MinX, box.MinX) < Math.Min(MaxX, box.MaxX)))
        {
            return false;
        }
        return Math.Max(MinY, box.MinY) < Math.Min(MaxY, box.MaxY);
    }


    [ByteTag(1)]

    public FormattedList GetCorners()
    {
        // The corners go counter-clockwise from (MinX, MinY) when Y grows upward.
        FormattedList pts = new FormattedList(4);


        pts.Add(new Vector2D(MinX, MinY));
        pts.Add(new Vector2D(MaxX, MinY));
        pts.Add(new Vector2D(MaxX, MaxY));
        pts.Add(new Vector2D(MinX, MaxY));
        return pts;
    }

};
