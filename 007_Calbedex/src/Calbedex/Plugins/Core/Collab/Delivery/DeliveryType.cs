/*
 * Names delivery kinds; None is value 0, so an unset field reads as None.
 */
namespace Calbedex.Plugins.Core.Collab.Delivery
{
    public enum DeliveryType
    {
        None, Team, Collab
    }
}
