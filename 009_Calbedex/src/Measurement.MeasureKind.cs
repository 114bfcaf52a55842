/// <summary>
/// The kind of a measurement: written from ToleranceSetting, the one kind the code names (the
/// perspective camera of a comment's viewpoint).
/// </summary>
internal abstract partial class Measurement
{
    internal enum MeasureKind
    {
        lnq
    }
}
