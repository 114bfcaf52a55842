/// <summary>
/// The kind of a measurement: written from its two kinds, ToleranceSetting (the perspective
/// viewpoint, named `lnq` by its caller) and ScaledMeasure (the orthographic one).
/// </summary>
internal abstract partial class Measurement
{
    internal enum MeasureKind
    {
        lnq,
        Orthographic
    }
}
