/*
 * Axis-aligned rectangle held as min and max X and Y, with size, center, containment and overlap
 * tests and conversion to a four-point ItemList. Width and height are derived from the bounds, so
 * SetWidth and SetHeight move only the max edge.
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

    public BoundingBox3(BoundingBox3 other)
    {
        MinX = other.MinX;
        MinY = other.MinY;
        MaxX = other.MaxX;
        MaxY = other.MaxY;
    }

    /// <summary>
    /// With false the box is inverted, with mins at double.MaxValue and maxes at double.MinValue,
    /// so IsEmpty is true and Width and Height are negative.
    /// </summary>
    public BoundingBox3(bool zero)
    {
        if (zero)
        {
            MinX = 0d;
            MinY = 0d;
            MaxX = 0d;
            MaxY = 0d;
            return;
        }
        MinX = double.MaxValue;
        MinY = double.MaxValue;
        MaxX = double.MinValue;
        MaxY = double.MinValue;
    }

    public double Width()
    {
        return MaxX - MinX;
    }

    /// <summary>
    /// Keeps MinX fixed: MinX 2 and width 5 give MaxX 7.
    /// </summary>
    public void SetWidth(double width)
    {
        MaxX = MinX + width;
    }

    public double Height()
    {
        return MaxY - MinY;
    }

    public void SetHeight(double height)
    {
        MaxY = MinY + height;
    }

    /// <summary>
    /// A box with zero width or zero height counts as empty.
    /// </summary>
    public bool IsEmpty()
    {
        return MaxY <= MinY || MaxX <= MinX;
    }

    public Item Center()
    {
        return new Item((MinX + MaxX) / 2d, (MinY + MaxY) / 2d);
    }

    /// <summary>
    /// Strict bounds: a point on an edge is outside; cib is tested against X and cic against Y.
    /// </summary>
    public bool Contains(Item point)
    {
        return point.cib > MinX && point.cib < MaxX && point.cic > MinY && point.cic < MaxY;
    }

    public bool Contains(BoundingBox3 other)
    {
        return other.MinX >= MinX && other.MaxX <= MaxX && other.MinY >= MinY && other.MaxY <= MaxY;
    }

    /// <summary>
    /// Boxes that only touch, e.g. MaxX 5 and other MinX 5, do not intersect.
    /// </summary>
    public bool Intersects(BoundingBox3 other)
    {
        return Math.Max(MinX, other.MinX) < Math.Min(MaxX, other.MaxX)
            && Math.Max(MinY, other.MinY) < Math.Min(MaxY, other.MaxY);
    }

    public ItemList ToPolygon()
    {
        var polygon = new ItemList(4);
        polygon.Add(new Item(MinX, MinY));
        polygon.Add(new Item(MaxX, MinY));
        polygon.Add(new Item(MaxX, MaxY));
        polygon.Add(new Item(MinX, MaxY));
        return polygon;
    }
}
