internal sealed class HeightProvider : WeightedNode
{
    public double GetHeight()
    {
        return this.GetRatio();
    }
}
