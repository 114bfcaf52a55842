/// <summary>
/// Unknown is -1, distinct from Invalid, the zero default.
/// </summary>
public enum PointCloudKind
{
    Unknown = -1,
    Invalid = 0,
    PointCloud = 1,
    Image360 = 2,
    Image2D = 3
}
