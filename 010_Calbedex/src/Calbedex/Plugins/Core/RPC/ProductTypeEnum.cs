/*
 * Integer codes for the product kind stored in ProductItem.Type.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public enum ProductTypeEnum : int
    {
        CalbedexBuild = 0,
        CyvaNix = 1,
        CalbedexApartment = 2,
    }
}
