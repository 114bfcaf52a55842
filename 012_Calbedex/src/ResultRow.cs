/// <summary>
/// Result row with a label, value, count, three dimensions and a min-max range.
/// </summary>
internal sealed class ResultRow
{
    public string Label;
    public double Value;
    public int Count;
    public int Width;
    public int Height;
    public int Depth;
    public double MinValue;
    public double MaxValue;
}
