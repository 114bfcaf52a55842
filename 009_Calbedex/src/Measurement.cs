using System;

internal abstract partial class Measurement
{
    private readonly Matrix3 core;

    public double? tolerance;

    protected Measurement(Vector32 first, Vector32 second, Vector32 third, double? tolerance)
    {
        // The axes are stored as (second, third, first), so GetFirstValue returns the second
        // argument, GetSecondValue the third and GetThirdValue the first.
        core = new Matrix3(second, third, first);
        this.tolerance = tolerance;
    }

    protected Measurement(Matrix3 core, double? tolerance)
    {
        this.core = core;
        this.tolerance = tolerance;
    }

    public Matrix3 GetCore()
    {
        return core;
    }

    public Vector32 GetFirstValue()
    {
        return GetCore().GetXAxis();
    }

    public Vector32 GetSecondValue()
    {
        return GetCore().GetYAxis();
    }

    public Vector32 GetThirdValue()
    {
        return GetCore().GetZAxis();
    }

    protected abstract MeasureKind CreateKind();

    protected abstract string Describe();
}
