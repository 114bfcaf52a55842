/*
 * Box levels numbered 1 to 5; None is 1, so zero matches no member.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public enum BoxLevelEnum
    {
        None = 1,
        Linked = 2,
        Light = 3,
        Standard = 4,
        Pro = 5
    }
}
