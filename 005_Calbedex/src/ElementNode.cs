/// <summary>
/// Node with Parent, Child and Sibling links plus separate Left and Right links, carrying location,
/// bounds, kind, style, material and a per-node cache; links are plain fields, so callers must keep
/// them consistent.
/// </summary>
internal sealed class ElementNode
{
    public NodeVector Location;
    public NodeVector Bounds;
    public long Id;
    public double Length;
    public int Depth;
    public int Sequence;
    public int Flags;
    public NodeKind Kind;
    public ElementNode Left;
    public ElementNode Right;
    public ElementNode Parent;
    public ElementNode Child;
    public ElementNode Sibling;
    public NodeStyle Style;
    public NodeMaterial Material;
    internal bool IsVisible;
    internal NodeCache Cache;
}
