/// <summary>
/// Holds a primary tree node, a secondary node that starts null, and an active flag that starts
/// true.
/// </summary>
internal sealed class ModelHandle
{
    public TreeNode2 primary;
    public TreeNode2 secondary;
    public bool isActive;

    public ModelHandle(TreeNode2 node)
    {
        primary = node;
        secondary = null;
        isActive = true;
    }
}
