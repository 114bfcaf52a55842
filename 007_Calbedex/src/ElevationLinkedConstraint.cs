/// <summary>
/// An anchored operation of the ElevationLinked kind that also carries an elevation offset. Both
/// constructors pass the axes or frame and the rotation to the base, then store the offset and set
/// Rotation again on this object.
/// </summary>
internal sealed class ElevationLinkedConstraint : AnchoredOperation
{
    public double Offset;

    public ElevationLinkedConstraint(Vector32 origin, Vector32 xAxis, Vector32 yAxis, double? rotation, double offset)
        : base(origin, xAxis, yAxis, rotation)
    {
        Offset = offset;
        Rotation = rotation;
    }

    public ElevationLinkedConstraint(CoordinateFrame frame, double? rotation, double offset)
        : base(frame, rotation)
    {
        Offset = offset;
        Rotation = rotation;
    }

    protected override AnchoredOperation.ItemKind GetOperationKind()
    {
        return AnchoredOperation.ItemKind.ElevationLinked;
    }

    protected override string GetOperationName()
    {
        return ResourceStringLoader.LookupString(1372527575);
    }
}
