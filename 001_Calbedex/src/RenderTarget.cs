/// <summary>
/// Tree node whose ComputeValue returns the weight from GetWeight.
/// </summary>
internal sealed class RenderTarget : WeightedTreeNode
{
    public double ComputeValue()
    {
        return GetWeight();
    }
}
