/// <summary>
/// Tree node with Parent, Left and Right links, also chained through Next and Previous, carrying
/// min and max points, bounds, cost, depth, count and level.
/// </summary>
internal sealed class SpatialNode
{
    public SpatialPoint Min;
    public SpatialPoint Max;
    public long Id;
    public double Cost;
    public int Depth;
    public int Count;
    public int Level;
    public NodeBounds Bounds;
    public SpatialNode Parent;
    public SpatialNode Left;
    public SpatialNode Right;
    public SpatialNode Next;
    public SpatialNode Previous;
    public NodeOwner Owner;
    public NodeTag Tag;
    internal bool IsLocked;
    internal NodeHandler Handler;
}
