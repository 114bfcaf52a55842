/*
 * Tree node with public links to its parent, next sibling and children, plus a depth. Only Value
 * is set here, so Children stays null until assigned.
 */
using System.Collections.Generic;

internal sealed class TreeNode3
{
    public TreeNode3 Parent;

    public TreeNode3 NextSibling;

    public NodeValue Value;

    public int Depth;

    public List<TreeNode3> Children;

    public TreeNode3(NodeValue value)
    {
        Value = value;
    }
}
