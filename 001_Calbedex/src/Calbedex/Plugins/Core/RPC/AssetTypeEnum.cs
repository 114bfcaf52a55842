/*
 * Asset kinds numbered 1 to 5; zero matches no member.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public enum AssetTypeEnum
    {
        Document = 1,
        Drawing = 2,
        Model = 3,
        Building = 4,
        Area = 5
    }
}
