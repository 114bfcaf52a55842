/*
 * Tree node holding a source point, a position and optional metadata; a new node is its own parent
 * and root.
 */
#nullable enable

internal sealed class TreeNode2
{
    public IntPoint Source;
    public TreeNode2? Parent;
    public TreeNode2 Root;
    public aym Position;
    public ModelHandle? Metadata;

    public TreeNode2(IntPoint source, aym position)
    {
        Source = source;
        Position = position;
        Parent = this;
        Root = this;
        Metadata = null;
    }
}
