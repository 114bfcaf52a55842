/*
 * Names three delivery kinds, with None as the zero default.
 */
namespace Calbedex.Plugins.Core.Collab.Delivery;
public enum DeliveryType
{
    None,
    Team,
    Collab
}
