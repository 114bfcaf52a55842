/*
 * Holds grid settings as public fields, with no checks on any value.
 */
using System;

public sealed class GridSettings
{
    public string Label;
    public int Rows;
    public double Scale;
    public double MinValue;
    public int Columns;
    public double Offset;
    public double MaxValue;
    public string Description;
    public bool IsEnabled;
    public IntPtr Handle;
    public GridSettings()
    {
        Label = string.Empty;
        // Both bounds start at positive infinity; the numeric fields not set here start at zero,
        // and IsEnabled starts false.
        MinValue = double.PositiveInfinity;
        MaxValue = double.PositiveInfinity;
        Description = string.Empty;
        Handle = IntPtr.Zero;
    }
}
