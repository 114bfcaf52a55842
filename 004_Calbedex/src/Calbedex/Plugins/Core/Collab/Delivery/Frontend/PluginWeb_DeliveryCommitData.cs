/*
 * Implements IDeliveryDetails with settable name, description, type and an optional list of
 * disciplines to share the delivery with.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Collab.Delivery.Frontend;

internal class PluginWeb_DeliveryCommitData : IDeliveryDetails
{
    public string?        DeliveryName        { get; set; }
    public string?        DeliveryDescription { get; set; }
    public DeliveryType   DeliveryType        { get; set; }
    public List<string>?  ShareWithDisciplines { get; set; }
}
