/*
 * Delivery kinds as fixed codes; None is 0, so unset values read as None.
 */
namespace Calbedex.Plugins.Core.Collab.Delivery
{
    public enum DeliveryType
    {
        None = 0,
        Team = 1,
        Collab = 2
    }
}
