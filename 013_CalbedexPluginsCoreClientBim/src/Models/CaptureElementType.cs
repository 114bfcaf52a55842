/*
 * Kinds of capture file; zero is Invalid and the rest count up from 1.
 */
namespace Calbedex.Plugins.Core.Client.Bim.Models
{
    public enum CaptureElementType
    {
        Invalid = 0,
        PointCloud,
        Image360,
        Image2D
    }
}
