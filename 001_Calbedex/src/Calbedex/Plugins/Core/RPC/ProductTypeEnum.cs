/*
 * Product kinds; CalbedexBuild is zero, so an unset ProductItem.Type reads as it.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public enum ProductTypeEnum
    {
        CalbedexBuild = 0,
        CyvaNix = 1,
        CalbedexApartment = 2
    }
}
