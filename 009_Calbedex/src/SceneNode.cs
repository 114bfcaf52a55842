/*
 * Mutable node record with a parent link and optional references; only segments starts non-null,
 * as a new ItemList(0).
 */
using System.Collections.Generic;

internal sealed class SceneNode
{
    public int index;
    public SceneNode? parent;
    public ElementNode2? start;
    public ElementNode2? end;
    public TreeNode2? geometry;
    public TreeNode? style;
    public Bounds2D? layer;
    public bool isEnabled;
    public List<int>? indices;
    public ItemList segments = new ItemList(0);

    public SceneNode()
    {
    }
}
