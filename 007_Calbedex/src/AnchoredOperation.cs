/// <summary>
///     Base class for operations placed in a coordinate frame.
/// </summary>
internal abstract partial class AnchoredOperation
{
    /// <summary>
    /// Never reassigned after construction, so GetStart, GetEnd and GetNormal all read from the
    /// frame chosen by whichever constructor ran.
    /// </summary>
    private readonly CoordinateFrame placement;

    /// <summary>
    /// Public, writable and nullable; nothing in this class reads it after the constructors store
    /// it.
    /// </summary>
    public double? Rotation;

    protected abstract ItemKind GetOperationKind();

    protected abstract string GetOperationName();

    protected AnchoredOperation(Vector32 origin, Vector32 firstPoint, Vector32 secondPoint, double? rotation)
    {
        // The frame receives the points in the order firstPoint, secondPoint, origin, so origin
        // comes last even though it is the first parameter.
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

    public Vector32 GetStart()
    {
        return GetPlacement().GetStart();
    }

    public Vector32 GetEnd()
    {
        return GetPlacement().GetEnd();
    }

    public Vector32 GetNormal()
    {
        return GetPlacement().GetNormal();
    }
}
