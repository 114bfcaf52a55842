/// <summary>
/// Read-write delivery details: name, description, delivery type and the disciplines it is shared
/// with, held as strings.
/// </summary>
public interface IDeliveryInfo
{
    string DeliveryName { get; set; }

    string DeliveryDescription { get; set; }

    Calbedex.Plugins.Core.Collab.Delivery.DeliveryType DeliveryType { get; set; }

    System.Collections.Generic.List<string> ShareWithDisciplines { get; set; }
}
