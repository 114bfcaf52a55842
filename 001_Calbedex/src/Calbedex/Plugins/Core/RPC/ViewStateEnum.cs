/*
 * View states with Undefined at zero, followed by seven named views numbered 1 to 7.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public enum ViewStateEnum
    {
        Undefined = 0,
        VS2D = 1,
        VS2D3D = 2,
        VS3D = 3,
        VS3D3D = 4,
        VS2DImage360 = 5,
        VSMap = 6,
        VSMapImage360 = 7
    }
}
