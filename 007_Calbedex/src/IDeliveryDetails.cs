/// <summary>
/// Delivery data made up of a title, a description, a delivery kind and a list of recipient
/// strings.
/// </summary>
public interface IDeliveryDetails { string Title { get; set; } string DeliveryDescription { get; set; } Calbedex.Plugins.Core.Collab.Delivery.DeliveryType DeliveryKind { get; set; } System.Collections.Generic.List<string> Recipients { get; set; } }
