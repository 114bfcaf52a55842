/// <summary>
/// Holds an element's offset, anchor, path transform, optional shape bounds and depth. Translate
/// shifts offset and anchor by the delta and multiplies a translation into the path. It moves the
/// shape's Min and Max corners only when a shape is set. Depth is never changed by moving.
/// </summary>
internal sealed class ShapeTransformer
{
    private Bounds shape;
    private int depth;
    private Point2D offset = Point2D.Zero();
    private Point2D anchor = Point2D.Zero();
    private Bounds3 path = new Bounds3();

    public Point2D GetOffset()
    {
        return offset;
    }

    public void SetOffset(Point2D value)
    {
        offset = value;
    }

    public Point2D GetAnchor()
    {
        return anchor;
    }

    public void SetAnchor(Point2D value)
    {
        anchor = value;
    }

    public Bounds GetShape()
    {
        return shape;
    }

    public void SetShape(Bounds value)
    {
        shape = value;
    }

    public Bounds3 GetPath()
    {
        return path;
    }

    public void SetPath(Bounds3 value)
    {
        path = value;
    }

    public int GetDepth()
    {
        return depth;
    }

    public void SetDepth(int value)
    {
        depth = value;
    }

    public void Translate(Point2D delta)
    {
        SetOffset(GetOffset() + delta);
        SetAnchor(GetAnchor() + delta);
        GetPath().Transform(Bounds3.Translation(delta.X, delta.Y));
        if (GetShape() != null)
        {
            GetShape().Min += delta;
            GetShape().Max += delta;
        }
    }
}
