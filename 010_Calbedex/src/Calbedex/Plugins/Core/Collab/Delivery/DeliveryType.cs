/*
 * Integer codes for a delivery kind, with zero as None.
 */
namespace Calbedex.Plugins.Core.Collab.Delivery
{
    public enum DeliveryType : int
    {
        None = 0,
        Team = 1,
        Collab = 2,
    }
}
