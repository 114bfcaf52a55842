#pragma warning disable
#nullable disable

/// <summary>
/// Invalid is 0, so a default or uninitialised value never counts as a real capture kind.
/// </summary>
public enum CaptureKind {
    Invalid = 0,
    PointCloud = 1,
    Image360 = 2,
    Image2D = 3,
}
