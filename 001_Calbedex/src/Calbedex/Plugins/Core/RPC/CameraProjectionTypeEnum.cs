/*
 * Camera projection kinds; None is zero, so an unset value reads as None.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public enum CameraProjectionTypeEnum
    {
        None = 0,
        Perspective = 1,
        Orthographic = 2
    }
}
