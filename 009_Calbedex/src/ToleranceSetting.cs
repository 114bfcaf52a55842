/*
 * A Measurement subclass that keeps an extra Tolerance value beside the base tolerance, reports
 * the Perspective measure kind and supplies a description string from the string table.
 */
using System.Runtime.CompilerServices;

internal sealed class ToleranceSetting : Measurement
{
    public double Tolerance;

    public ToleranceSetting(Vector32 first, Vector32 second, Vector32 third, double? baseTolerance, double value) : base(first, second, third, baseTolerance)
    {
        Tolerance = value;
        // Both constructors also write baseTolerance into the inherited tolerance field after the
        // base constructor has received it.
        tolerance = baseTolerance;
    }

    public ToleranceSetting(Matrix3 matrix, double? baseTolerance, double value) : base(matrix, baseTolerance)
    {
        Tolerance = value;
        tolerance = baseTolerance;
    }

    [SpecialName]
    protected override Measurement.MeasureKind CreateKind() => Measurement.MeasureKind.Perspective;

    [SpecialName]
    protected override string Describe()
    {
        return StringTable.kjf(1874128379);
    }
}
