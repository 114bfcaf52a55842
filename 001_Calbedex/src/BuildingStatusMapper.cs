/*
 * Translates building status records between two external BuildingStatus types and the internal
 * SyncItem, in both directions, as extension methods. Each method returns null for null input and
 * otherwise builds a new object. Name is copied directly, Status is converted through
 * BuildingStatusExtensions, and StatusDetail and SiteRightsID travel in the SyncItem's label and
 * count. An RPC record can therefore become a legacy client record by passing through SyncItem.
 */
using App.Assets.Columns;

/// <summary>
/// Converts building status records between their representations
/// </summary>
internal static class BuildingStatusMapper
{
    public static SyncItem ToDto(this Calbedex.Plugins.Core.RPC.BuildingStatus status)
    {
        if (status == null)
        {
            return null;
        }

        var item = new SyncItem();
        item.Name = status.Name;
        item.Status = BuildingStatusExtensions.ToInternalStatus(status.Status);
        item.SetLabel(status.StatusDetail);
        item.SetCount(status.SiteRightsID);
        return item;
    }

    public static SyncItem ToDto(this CadModelClient.BuildingStatus status)
    {
        if (status == null)
        {
            return null;
        }

        var item = new SyncItem();
        item.Name = status.Name;
        item.Status = BuildingStatusExtensions.ToInternalStatus(status.Status);
        item.SetLabel(status.StatusDetail);
        item.SetCount(status.SiteRightsID);
        return item;
    }

    public static Calbedex.Plugins.Core.RPC.BuildingStatus ToBuildingStatusRecord(this SyncItem item)
    {
        if (item == null)
        {
            return null;
        }

        var status = new Calbedex.Plugins.Core.RPC.BuildingStatus();
        status.Name = item.Name;
        status.Status = BuildingStatusExtensions.ToPublicStatus(item.Status);
        status.StatusDetail = item.GetLabel();
        status.SiteRightsID = item.GetCount();
        return status;
    }

    public static CadModelClient.BuildingStatus ToLegacyBuildingStatus(this SyncItem item)
    {
        if (item == null)
        {
            return null;
        }

        var status = new CadModelClient.BuildingStatus();
        status.Name = item.Name;
        // The legacy type needs ToClientStatus, while ToBuildingStatusRecord uses ToPublicStatus;
        // both read the same internal Status value.
        status.Status = BuildingStatusExtensions.ToClientStatus(item.Status);
        status.StatusDetail = item.GetLabel();
        status.SiteRightsID = item.GetCount();
        return status;
    }
}
