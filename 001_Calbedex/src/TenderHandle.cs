/// <summary>
/// Pairs a primary node with an optional secondary node and an active flag.
/// </summary>
[VersionAttribute(2)]
[BinaryTagAttribute(0)]
internal sealed class TenderHandle
{
    public SpatialNode2 Primary;
    public SpatialNode2 Secondary;
    public bool IsActive;

    public TenderHandle(SpatialNode2 primary)
    {
        Primary = primary;
        // A new handle starts active with no secondary node.
        Secondary = null;
        IsActive = true;
    }
}
