/// <summary>
/// Node holding a grid position and a tree payload; it starts as a one-element ring, with Previous
/// and Next pointing to itself and no Parent handle.
/// </summary>
[BinaryTag(0)]
[VersionAttribute(1)]
internal sealed class SpatialNode2
{
    public SpatialNode2(GridPoint position, TreeNode payload)
    {
        this.Position = position;
        this.Payload = payload;
        this.Previous = this;
        this.Next = this;
        this.Parent = null;
    }

    [BinaryTag(2)]
    public SpatialNode2 Previous;

    [BinaryTag(2)]
    public TenderHandle Parent;

    public GridPoint Position;

    public SpatialNode2 Next;

    public TreeNode Payload;
}
