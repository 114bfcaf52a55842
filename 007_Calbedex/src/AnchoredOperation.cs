/// <summary>
///     Base class for operations placed in a coordinate frame.
/// </summary>
internal abstract partial class AnchoredOperation
{
    private readonly CoordinateFrame placement;

    public double? Rotation;

    protected abstract ItemKind GetOperationKind();

    protected abstract string GetOperationName();

    protected AnchoredOperation(Point3D origin, Point3D firstPoint, Point3D secondPoint, double? rotation)
    {
        // Note the argument order: the frame takes the two points first and the origin last.
        placement = new CoordinateFrame(firstPoint, secondPoint, origin);
        Rotation = rotation;
    }

    protected AnchoredOperation(CoordinateFrame placement, double? rotation)
    {
        this.placement = placement;
        Rotation = rotation;
    }

    public CoordinateFrame GetPlacement()
    {
        return placement;
    }

    public Point3D GetStart()
    {
        // Start, end and normal are all read from the shared placement frame, so they change with
        // it.
        return GetPlacement().GetStart();
    }

    public Point3D GetEnd()
    {
        return GetPlacement().GetEnd();
    }

    public Point3D GetNormal()
    {
        return GetPlacement().GetNormal();
    }
}
