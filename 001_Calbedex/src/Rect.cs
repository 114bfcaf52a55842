/// <summary>
/// Axis-aligned rectangle held as min and max corners.
/// </summary>
internal struct Rect
{
    public double MinX;
    public double MinY;
    public double MaxX;
    public double MaxY;

    public Rect(double minX, double minY, double maxX, double maxY)
    {
        MinX = minX;
        MinY = minY;
        MaxX = maxX;
        MaxY = maxY;
    }

    public Rect(Rect other)
    {
        MinX = other.MinX;
        MinY = other.MinY;
        MaxX = other.MaxX;
        MaxY = other.MaxY;
    }

    /// <summary>
    /// Passing false gives an inverted rectangle (min at MaxValue, max at MinValue) that IsEmpty
    /// reports as empty, a start value for growing bounds; true gives the zero rectangle.
    /// </summary>
    public Rect(bool zero)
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

    /// <summary>
    /// The setter keeps MinX and moves MaxX; a width of 5 with MinX 2 sets MaxX to 7.
    /// </summary>
    public double Width
    {
        get { return MaxX - MinX; }
        set { MaxX = MinX + value; }
    }

    public double Height
    {
        get { return MaxY - MinY; }
        set { MaxY = MinY + value; }
    }

    /// <summary>
    /// Zero width or height counts as empty, so the zero rectangle is empty too.
    /// </summary>
    public bool IsEmpty()
    {
        return MaxY <= MinY || MaxX <= MinX;
    }

    public Vector2D Center()
    {
        return new Vector2D((MinX + MaxX) / 2d, (MinY + MaxY) / 2d);
    }

    /// <summary>
    /// Strict test: points on the border are outside.
    /// </summary>
    public bool Contains(Vector2D point)
    {
        return point.X > MinX && point.X < MaxX && point.Y > MinY && point.Y < MaxY;
    }

    /// <summary>
    /// Inclusive test: a rectangle contains itself.
    /// </summary>
    public bool Contains(Rect other)
    {
        return other.MinX >= MinX && other.MaxX <= MaxX && other.MinY >= MinY && other.MaxY <= MaxY;
    }

    /// <summary>
    /// Rectangles that only touch at an edge do not intersect.
    /// </summary>
    public bool Intersects(Rect other)
    {
        return Math.Max(MinX, other.MinX) < Math.Min(MaxX, other.MaxX)
            && Math.Max(MinY, other.MinY) < Math.Min(MaxY, other.MaxY);
    }

    /// <summary>
    /// Corners go counterclockwise from the minimum corner when Y points up.
    /// </summary>
    public ItemList ToCorners()
    {
        var corners = new ItemList(4);
        corners.Add(new Vector2D(MinX, MinY));
        corners.Add(new Vector2D(MaxX, MinY));
        corners.Add(new Vector2D(MaxX, MaxY));
        corners.Add(new Vector2D(MinX, MaxY));
        return corners;
    }
}
