/// <summary>
/// Mutable pair of TreeNode2 references, source and target, set at construction.
/// </summary>
internal sealed class EndpointPair
{
    public TreeNode2 Source;

    public TreeNode2 Target;

    public EndpointPair(TreeNode2 source, TreeNode2 target)
    {
        Source = source;
        Target = target;
    }
}
