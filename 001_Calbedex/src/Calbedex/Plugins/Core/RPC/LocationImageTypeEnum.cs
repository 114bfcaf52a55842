/*
 * Location image kinds; Location3D is zero and so the default.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public enum LocationImageTypeEnum
    {
        Location3D = 0,
        Location2DNear = 1,
        Location2DOverview = 2
    }
}
