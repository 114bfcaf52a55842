/*
 * An axis-aligned rectangle on long coordinates, stored as minimum and maximum X and Y. The bool
 * constructor either zeroes every bound or builds an inverted box whose minimums exceed its
 * maximums, which IsDegenerate reports as degenerate. Size, center, containment and intersection
 * are all computed directly from the four bounds.
 */
#pragma warning disable
#nullable disable
using System;

internal struct BoundingBox3
{
    public long MinX;
    public long MinY;
    public long MaxX;
    public long MaxY;

    public BoundingBox3(long minX, long minY, long maxX, long maxY)
    {
        MinX = minX;
        MinY = minY;
        MaxX = maxX;
        MaxY = maxY;
    }

    /// <summary>
    /// With zero false, the minimums are set to long.MaxValue and the maximums to long.MinValue, so
    /// MaxY &gt; MinY fails and IsDegenerate returns true.
    /// </summary>
    public BoundingBox3(bool zero)
    {
        if (zero)
        {
            MinX = 0L;
            MinY = 0L;
            MaxX = 0L;
            MaxY = 0L;
        }
        else
        {
            MinX = long.MaxValue;
            MinY = long.MaxValue;
            MaxX = long.MinValue;
            MaxY = long.MinValue;
        }
    }

    public BoundingBox3(BoundingBox3 other)
    {
        MinX = other.MinX;
        MinY = other.MinY;
        MaxX = other.MaxX;
        MaxY = other.MaxY;
    }

    public long Width()
    {
        return MaxX - MinX;
    }

    /// <summary>
    /// Only MaxX moves and MinX stays fixed: MinX 10 with width 5 gives MaxX 15, and a negative
    /// width leaves MaxX below MinX.
    /// </summary>
    public void SetWidth(long width)
    {
        MaxX = MinX + width;
    }

    public long Height()
    {
        return MaxY - MinY;
    }

    public void SetHeight(long height)
    {
        MaxY = MinY + height;
    }

    /// <summary>
    /// Degenerate means either extent is zero or negative: MinY 0 and MaxY 0 returns true whatever
    /// the X bounds are.
    /// </summary>
    public bool IsDegenerate()
    {
        if (MaxY > MinY)
        {
            return MaxX <= MinX;
        }
        return true;
    }

    public Part Center()
    {
        // Integer division truncates toward zero: MinX 1 and MaxX 4 give 2, and MinX -3 and MaxX 0
        // give -1.
        long centerX = (MinX + MaxX) / 2L;
        Part center = new Part(centerX, (MinY + MaxY) / 2L);
        return center;
    }

    /// <summary>
    /// Every comparison is strict, so a point lying on an edge is outside, while the box overload
    /// below accepts shared edges.
    /// </summary>
    public bool Contains(Part point)
    {
        if (point.edj > MinX)
        {
            if (point.edj < MaxX && point.edk > MinY)
            {
                return point.edk < MaxY;
            }
        }
        return false;
    }

    public bool Contains(BoundingBox3 other)
    {
        if (other.MinX >= MinX)
        {
            if (other.MaxX <= MaxX && other.MinY >= MinY)
            {
                return other.MaxY <= MaxY;
            }
        }
        return false;
    }

    /// <summary>
    /// The comparisons use &lt;=, so boxes that only share an edge or a corner still intersect:
    /// MaxX 5 against other.MinX 5 passes the X test.
    /// </summary>
    public bool Intersects(BoundingBox3 other)
    {
        long left = System.Math.Max(MinX, other.MinX);
        if (left <= System.Math.Min(MaxX, other.MaxX) && System.Math.Max(MinY, other.MinY) <= System.Math.Min(MaxY, other.MaxY))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Corners are added in the order (MinX,MinY), (MaxX,MinY), (MaxX,MaxY), (MinX,MaxY), walking
    /// once around the rectangle.
    /// </summary>
    public ItemList ToCorners()
    {
        ItemList corners = new ItemList(4);
        corners.Add(new Part(MinX, MinY));
        corners.Add(new Part(MaxX, MinY));
        corners.Add(new Part(MaxX, MaxY));
        corners.Add(new Part(MinX, MaxY));
        return corners;
    }
}
