#pragma warning disable
#nullable disable

internal sealed class MeasurementRecord {
    public string Name;
    public double Scale;
    public int Rows;
    public int Columns;
    public int Layers;
    public int Groups;
    public double Margin;
    public double Spacing;
}
