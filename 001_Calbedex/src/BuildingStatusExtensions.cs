/*
 * Converts building status values in both directions between two outside enums, one in the RPC
 * namespace and one in CadModelClient, and the internal PackageProcessingStatus. Each of the four
 * methods is a switch that maps each of the eight members to the member of the same name on the
 * other side. None has a fallback value: anything without a case raises
 * UnknownEnumMappingException.
 */
using App.Assets.Columns;

/// <summary>
/// Converts building status between the two service enums and the internal PackageProcessingStatus. Each mapping
/// is one to one by member name, so a value converted out and back returns unchanged.
/// </summary>
internal static class BuildingStatusExtensions
{

    /// <summary>
    /// Maps an RPC status to the internal one. InvalidValue has its own case, so it becomes the
    /// internal InvalidValue rather than throwing. The default is reached only by values with no
    /// named case, such as an integer cast to the enum.
    /// </summary>
    public static PackageProcessingStatus ToInternalStatus(this Calbedex.Plugins.Core.RPC.BuildingStatusEnum buildingStatusEnum)
    {
        switch (buildingStatusEnum)
        {
            case Calbedex.Plugins.Core.RPC.BuildingStatusEnum.InvalidValue: return PackageProcessingStatus.InvalidValue;
            case Calbedex.Plugins.Core.RPC.BuildingStatusEnum.Empty: return PackageProcessingStatus.Empty;
            case Calbedex.Plugins.Core.RPC.BuildingStatusEnum.ProcessingModels: return PackageProcessingStatus.ProcessingModels;
            case Calbedex.Plugins.Core.RPC.BuildingStatusEnum.ProcessingPreview: return PackageProcessingStatus.ProcessingPreview;
            case Calbedex.Plugins.Core.RPC.BuildingStatusEnum.AwaitingAcceptance: return PackageProcessingStatus.AwaitingAcceptance;
            case Calbedex.Plugins.Core.RPC.BuildingStatusEnum.ProcessingFull: return PackageProcessingStatus.ProcessingFull;
            case Calbedex.Plugins.Core.RPC.BuildingStatusEnum.Failed: return PackageProcessingStatus.Failed;
            case Calbedex.Plugins.Core.RPC.BuildingStatusEnum.Ready: return PackageProcessingStatus.Ready;
            default:
                // Throwing instead of returning InvalidValue keeps an unknown status from being
                // read as a real one. A member added to the RPC enum needs a case here before it
                // can be converted.
                throw new Calbedex.Plugins.Core.Client.Shared.Exceptions.UnknownEnumMappingException(buildingStatusEnum);
        }
    }

    /// <summary>
    /// Same mapping as the RPC overload, but for the CadModelClient enum. C# picks the overload
    /// from the static type of the receiver, so both can share the name ToInternalStatus.
    /// </summary>
    public static PackageProcessingStatus ToInternalStatus(this CadModelClient.BuildingStatusEnum buildingStatusEnum)
    {
        switch (buildingStatusEnum)
        {
            case CadModelClient.BuildingStatusEnum.InvalidValue: return PackageProcessingStatus.InvalidValue;
            case CadModelClient.BuildingStatusEnum.Empty: return PackageProcessingStatus.Empty;
            case CadModelClient.BuildingStatusEnum.ProcessingModels: return PackageProcessingStatus.ProcessingModels;
            case CadModelClient.BuildingStatusEnum.ProcessingPreview: return PackageProcessingStatus.ProcessingPreview;
            case CadModelClient.BuildingStatusEnum.AwaitingAcceptance: return PackageProcessingStatus.AwaitingAcceptance;
            case CadModelClient.BuildingStatusEnum.ProcessingFull: return PackageProcessingStatus.ProcessingFull;
            case CadModelClient.BuildingStatusEnum.Failed: return PackageProcessingStatus.Failed;
            case CadModelClient.BuildingStatusEnum.Ready: return PackageProcessingStatus.Ready;
            default:
                // A new CadModelClient member lands here until a case is added. For example, a
                // ninth status would throw on its first conversion.
                throw new Calbedex.Plugins.Core.Client.Shared.Exceptions.UnknownEnumMappingException(buildingStatusEnum);
        }
    }

    /// <summary>
    /// Inverse of the first conversion; any new PackageProcessingStatus member needs a case here or it throws.
    /// </summary>
    public static Calbedex.Plugins.Core.RPC.BuildingStatusEnum ToPublicStatus(this PackageProcessingStatus pointType)
    {
        switch (pointType)
        {
            case PackageProcessingStatus.InvalidValue: return Calbedex.Plugins.Core.RPC.BuildingStatusEnum.InvalidValue;
            case PackageProcessingStatus.Empty: return Calbedex.Plugins.Core.RPC.BuildingStatusEnum.Empty;
            case PackageProcessingStatus.ProcessingModels: return Calbedex.Plugins.Core.RPC.BuildingStatusEnum.ProcessingModels;
            case PackageProcessingStatus.ProcessingPreview: return Calbedex.Plugins.Core.RPC.BuildingStatusEnum.ProcessingPreview;
            case PackageProcessingStatus.AwaitingAcceptance: return Calbedex.Plugins.Core.RPC.BuildingStatusEnum.AwaitingAcceptance;
            case PackageProcessingStatus.ProcessingFull: return Calbedex.Plugins.Core.RPC.BuildingStatusEnum.ProcessingFull;
            case PackageProcessingStatus.Failed: return Calbedex.Plugins.Core.RPC.BuildingStatusEnum.Failed;
            case PackageProcessingStatus.Ready: return Calbedex.Plugins.Core.RPC.BuildingStatusEnum.Ready;
            default:
                throw new Calbedex.Plugins.Core.Client.Shared.Exceptions.UnknownEnumMappingException(pointType);
        }
    }

    /// <summary>
    /// Outbound counterpart of ToPublicStatus for the CadModelClient side. Both outbound methods
    /// take the same input and differ only in the enum they return, and C# cannot tell overloads
    /// apart by return type alone. So callers choose the target enum by method name.
    /// </summary>
    public static CadModelClient.BuildingStatusEnum ToClientStatus(this PackageProcessingStatus pointType)
    {
        switch (pointType)
        {
            case PackageProcessingStatus.InvalidValue: return CadModelClient.BuildingStatusEnum.InvalidValue;
            case PackageProcessingStatus.Empty: return CadModelClient.BuildingStatusEnum.Empty;
            case PackageProcessingStatus.ProcessingModels: return CadModelClient.BuildingStatusEnum.ProcessingModels;
            case PackageProcessingStatus.ProcessingPreview: return CadModelClient.BuildingStatusEnum.ProcessingPreview;
            case PackageProcessingStatus.AwaitingAcceptance: return CadModelClient.BuildingStatusEnum.AwaitingAcceptance;
            case PackageProcessingStatus.ProcessingFull: return CadModelClient.BuildingStatusEnum.ProcessingFull;
            case PackageProcessingStatus.Failed: return CadModelClient.BuildingStatusEnum.Failed;
            case PackageProcessingStatus.Ready: return CadModelClient.BuildingStatusEnum.Ready;
            default:
                // An internal status added later needs a case here, in ToPublicStatus and in both
                // inbound methods, or conversions through this client enum throw.
                throw new Calbedex.Plugins.Core.Client.Shared.Exceptions.UnknownEnumMappingException(pointType);
        }
    }
}
