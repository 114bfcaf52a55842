/// <summary>
/// The kind of a measurement: written from its two kinds, ToleranceSetting (the perspective
/// viewpoint) and ScaledMeasure (the orthographic one).
/// </summary>
internal abstract partial class Measurement
{
    internal enum MeasureKind
    {
        Perspective,
        Orthographic
    }
}
