/*
 * Axis-aligned rectangle on an integer grid, stored as four long bounds, with size, center,
 * containment, overlap and corner queries. Width and Height are derived from the bounds, so
 * setting them moves only the max edge. Point containment excludes the edges, while box
 * containment and intersection include them.
 */
using System;

internal struct BoundingBox2
{
    public BoundingBox2(long minX, long minY, long maxX, long maxY)
    {
        this.MinX = minX;
        this.MinY = minY;
        this.MaxX = maxX;
        this.MaxY = maxY;
    }

    /// <summary>
    /// With zero false the box is inverted (min at long.MaxValue, max at long.MinValue), so IsEmpty
    /// reports it empty; with true all bounds are 0, which IsEmpty also reports as empty.
    /// </summary>
    public BoundingBox2(bool zero)
    {
        bool flag = zero;
        if (flag)
        {
            this.MinX = 0L;
            this.MinY = 0L;
            this.MaxX = 0L;
            this.MaxY = 0L;
        }
        else
        {
            this.MinX = long.MaxValue;
            this.MinY = long.MaxValue;
            this.MaxX = long.MinValue;
            this.MaxY = long.MinValue;
        }
    }

    public BoundingBox2(BoundingBox2 other)
    {
        this.MinX = other.MinX;
        this.MinY = other.MinY;
        this.MaxX = other.MaxX;
        this.MaxY = other.MaxY;
    }

    public long Width
    {
        get
        {
            return this.MaxX - this.MinX;
        }

        set
        {
            this.MaxX = this.MinX + value;
        }
    }

    public long Height
    {
        get
        {
            return this.MaxY - this.MinY;
        }

        set
        {
            this.MaxY = this.MinY + value;
        }
    }

    public bool IsEmpty()
    {
        // Zero size counts as empty: X from 0 to 5 with Y from 3 to 3 is empty.
        return this.MaxY <= this.MinY || this.MaxX <= this.MinX;
    }

    public GridPoint GetCenter()
    {
        // Integer division truncates toward zero, so MinX -3 and MaxX 0 give a center X of -1.
        return new GridPoint((this.MinX + this.MaxX) / 2L, (this.MinY + this.MaxY) / 2L);
    }

    public bool ContainsPoint(GridPoint point)
    {
        return point.X > this.MinX && point.X < this.MaxX && point.Y > this.MinY && point.Y < this.MaxY;
    }

    public bool ContainsBox(BoundingBox2 other)
    {
        return other.MinX >= this.MinX && other.MaxX <= this.MaxX && other.MinY >= this.MinY && other.MaxY <= this.MaxY;
    }

    public bool Intersects(BoundingBox2 other)
    {
        // Touching edges overlap: X ranges 0..10 and 10..20 give max 10 <= min 10, so they
        // intersect.
        return Math.Max(this.MinX, other.MinX) <= Math.Min(this.MaxX, other.MaxX) && Math.Max(this.MinY, other.MinY) <= Math.Min(this.MaxY, other.MaxY);
    }

    [VersionAttribute(1)]
    public PointList GetCorners()
    {
        // Corners run min-min, max-min, max-max, min-max, and each shares one coordinate with the
        // next.
        PointList corners = new PointList(4);
        corners.Add(new GridPoint(this.MinX, this.MinY));
        corners.Add(new GridPoint(this.MaxX, this.MinY));
        corners.Add(new GridPoint(this.MaxX, this.MaxY));
        corners.Add(new GridPoint(this.MinX, this.MaxY));
        return corners;
    }

    public long MinX;

    public long MinY;

    public long MaxX;

    public long MaxY;
}
