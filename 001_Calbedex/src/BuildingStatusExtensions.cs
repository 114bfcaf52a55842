using App.Assets.Columns;

/// <summary>
/// Converts building status between the two service enums and the internal PointType. Each mapping
/// is one to one by member name, so a value converted out and back returns unchanged.
/// </summary>
internal static class BuildingStatusExtensions
{

    /// <summary>
    /// Every member must be listed here; a new member added to the service enum falls to the
    /// default case and throws instead of being silently mapped.
    /// </summary>
    public static PointType ToInternalStatus(this Calbedex.Plugins.Core.RPC.BuildingStatusEnum buildingStatusEnum)
    {
        switch (buildingStatusEnum)
        {
            case Calbedex.Plugins.Core.RPC.BuildingStatusEnum.InvalidValue: return PointType.InvalidValue;
            case Calbedex.Plugins.Core.RPC.BuildingStatusEnum.Empty: return PointType.Empty;
            case Calbedex.Plugins.Core.RPC.BuildingStatusEnum.ProcessingModels: return PointType.ProcessingModels;
            case Calbedex.Plugins.Core.RPC.BuildingStatusEnum.ProcessingPreview: return PointType.ProcessingPreview;
            case Calbedex.Plugins.Core.RPC.BuildingStatusEnum.AwaitingAcceptance: return PointType.AwaitingAcceptance;
            case Calbedex.Plugins.Core.RPC.BuildingStatusEnum.ProcessingFull: return PointType.ProcessingFull;
            case Calbedex.Plugins.Core.RPC.BuildingStatusEnum.Failed: return PointType.Failed;
            case Calbedex.Plugins.Core.RPC.BuildingStatusEnum.Ready: return PointType.Ready;
            default:
                // Also reached by integer values cast to the enum that match no named member.
                throw new Calbedex.Plugins.Core.Client.Shared.Exceptions.UnknownEnumMappingException(buildingStatusEnum);
        }
    }

    /// <summary>
    /// Mirrors the mapping above for the client library's enum; keep both in step when statuses
    /// change.
    /// </summary>
    public static PointType ToInternalStatus(this CadModelClient.BuildingStatusEnum buildingStatusEnum)
    {
        switch (buildingStatusEnum)
        {
            case CadModelClient.BuildingStatusEnum.InvalidValue: return PointType.InvalidValue;
            case CadModelClient.BuildingStatusEnum.Empty: return PointType.Empty;
            case CadModelClient.BuildingStatusEnum.ProcessingModels: return PointType.ProcessingModels;
            case CadModelClient.BuildingStatusEnum.ProcessingPreview: return PointType.ProcessingPreview;
            case CadModelClient.BuildingStatusEnum.AwaitingAcceptance: return PointType.AwaitingAcceptance;
            case CadModelClient.BuildingStatusEnum.ProcessingFull: return PointType.ProcessingFull;
            case CadModelClient.BuildingStatusEnum.Failed: return PointType.Failed;
            case CadModelClient.BuildingStatusEnum.Ready: return PointType.Ready;
            default:
                throw new Calbedex.Plugins.Core.Client.Shared.Exceptions.UnknownEnumMappingException(buildingStatusEnum);
        }
    }

    /// <summary>
    /// Inverse of the first conversion; any new PointType member needs a case here or it throws.
    /// </summary>
    public static Calbedex.Plugins.Core.RPC.BuildingStatusEnum ToPublicStatus(this PointType pointType)
    {
        switch (pointType)
        {
            case PointType.InvalidValue: return Calbedex.Plugins.Core.RPC.BuildingStatusEnum.InvalidValue;
            case PointType.Empty: return Calbedex.Plugins.Core.RPC.BuildingStatusEnum.Empty;
            case PointType.ProcessingModels: return Calbedex.Plugins.Core.RPC.BuildingStatusEnum.ProcessingModels;
            case PointType.ProcessingPreview: return Calbedex.Plugins.Core.RPC.BuildingStatusEnum.ProcessingPreview;
            case PointType.AwaitingAcceptance: return Calbedex.Plugins.Core.RPC.BuildingStatusEnum.AwaitingAcceptance;
            case PointType.ProcessingFull: return Calbedex.Plugins.Core.RPC.BuildingStatusEnum.ProcessingFull;
            case PointType.Failed: return Calbedex.Plugins.Core.RPC.BuildingStatusEnum.Failed;
            case PointType.Ready: return Calbedex.Plugins.Core.RPC.BuildingStatusEnum.Ready;
            default:
                throw new Calbedex.Plugins.Core.Client.Shared.Exceptions.UnknownEnumMappingException(pointType);
        }
    }

    /// <summary>
    /// Inverse of the client conversion; when a status is added or renamed, all four switches must
    /// be updated together so round trips stay consistent.
    /// </summary>
    public static CadModelClient.BuildingStatusEnum ToClientStatus(this PointType pointType)
    {
        switch (pointType)
        {
            case PointType.InvalidValue: return CadModelClient.BuildingStatusEnum.InvalidValue;
            case PointType.Empty: return CadModelClient.BuildingStatusEnum.Empty;
            case PointType.ProcessingModels: return CadModelClient.BuildingStatusEnum.ProcessingModels;
            case PointType.ProcessingPreview: return CadModelClient.BuildingStatusEnum.ProcessingPreview;
            case PointType.AwaitingAcceptance: return CadModelClient.BuildingStatusEnum.AwaitingAcceptance;
            case PointType.ProcessingFull: return CadModelClient.BuildingStatusEnum.ProcessingFull;
            case PointType.Failed: return CadModelClient.BuildingStatusEnum.Failed;
            case PointType.Ready: return CadModelClient.BuildingStatusEnum.Ready;
            default:
                throw new Calbedex.Plugins.Core.Client.Shared.Exceptions.UnknownEnumMappingException(pointType);
        }
    }
}
