/// <summary>
/// Orthographic viewpoint: a Measurement carrying the view-to-world scale factor (the perspective
/// one is ToleranceSetting). Written from its callers (ViewCameraExporter, RevitCommentsCommands,
/// ViewRestorer) in the form of ToleranceSetting.
/// </summary>
internal sealed class ScaledMeasure : Measurement
{
    public double Factor;

    public ScaledMeasure(Vector32 first, Vector32 second, Vector32 third, double? baseTolerance, double factor) : base(first, second, third, baseTolerance)
    {
        Factor = factor;
    }

    protected override MeasureKind CreateKind() => MeasureKind.Orthographic;

    protected override string Describe() => nameof(ScaledMeasure);
}
