/// <summary>
/// Mutable fields that describe a delivery and the recipients it goes to.
/// </summary>
public interface IDeliveryInfo
{
    string DeliveryTitle { get; set; }

    string DeliveryDescription { get; set; }

    Calbedex.Plugins.Core.Collab.Delivery.DeliveryType DeliveryKind { get; set; }

    System.Collections.Generic.List<string> Recipients { get; set; }
}
