/// <summary>
/// Tree node with parent and root containers, left, right, first, last and next links, plus bounds,
/// transform, material and internal visibility and geometry.
/// </summary>
internal sealed class ModelNode
{
    public NodeContainer Parent;
    public NodeContainer Root;
    public long Id;
    public double Weight;
    public int Level;
    public int Index;
    public int Flags;
    public NodeBounds Bounds;
    public ModelNode Left;
    public ModelNode Right;
    public ModelNode First;
    public ModelNode Last;
    public ModelNode Next;
    public NodeTransform Transform;
    public NodeMaterial Material;
    internal bool IsVisible;
    internal NodeGeometry Geometry;
}
