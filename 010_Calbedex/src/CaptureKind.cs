using System.CodeDom.Compiler;
using System.Runtime.Serialization;

public enum CaptureKind
{
    Unknown = -1,
    Invalid = 0,
    PointCloud = 1,
    Image360 = 2,
    Image2D = 3,
}
