/*
 * Plain field record for a tree node: index, parent, slots, layout and child indices. Of the
 * fields, only Settings carries a BinaryTag number.
 */
using System.Collections.Generic;

[VersionAttribute(2)]
[BinaryTag(0)]
internal sealed class TreeNode
{
    public int Index;
    public TreeNode Parent;
    public SpatialNode LeftSlot;
    public SpatialNode RightSlot;
    public SpatialNode2 Header;
    public TreeNode3 Anchor;
    public BoundingBox2 Layout;
    public bool IsActive;
    public List<int> ChildIndices;
    [BinaryTag(1)]
    public PointList Settings = new PointList(0);
}
