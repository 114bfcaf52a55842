/*
 * Converts item bundles into FM upload payloads, validates them, uploads each through the RPC
 * client, and can roll uploads back by id. ConvertItems builds every payload and validates the
 * whole batch before sending anything, so one invalid payload fails the export with no upload
 * made. Uploads run in list order, and the first exception or false reply ends the run with a
 * failed result, leaving earlier uploads of the batch as they are.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class FmUploadHandler : IModelConverter {
  private readonly RpcClient _rpcClient;
  private readonly long _buildingId;
  private readonly long _buildingBaseId;

  public FmUploadHandler(RpcClient rpcClient, long buildingId, long buildingBaseId) {
    _rpcClient = rpcClient;
    _buildingId = buildingId;
    _buildingBaseId = buildingBaseId;
  }

  public ExportResult ConvertItems(List<ItemBundle> items) {
    Logger.LogInfo(ResourceStringLoader.LookupString(1372556171), null);
    List<FmUploadData> uploadData = items
      .Select(item => CreateUploadData(item, _buildingId, _buildingBaseId))
      .ToList();

    if (!ValidateAll(uploadData)) {
      return new ExportResult(MessageFactory.tdf, ExportStatus.FAILED);
    }

    foreach (FmUploadData data in uploadData) {
      // The source model counts as one base model when its id is nonzero, and the remaining
      // BuildingModelIds count as others; for example, 4 ids with a base gives 1 and 3.
      int baseModelCount = data.BaseBuildingModelId != 0L ? 1 : 0;
      int otherModelCount = (data.BuildingModelIds?.Count ?? 0) - baseModelCount;
      Logger.LogDebug(string.Format(ResourceStringLoader.LookupString(1372567517), baseModelCount, otherModelCount), null);

      bool uploaded;
      try {
        uploaded = _rpcClient.UploadFmData(data);
      } catch (Exception ex) {
        Logger.LogError(ResourceStringLoader.LookupString(1372556133), ex);
        return new ExportResult(MessageFactory.tdf, ExportStatus.FAILED);
      }

      if (!uploaded) {
        Logger.LogError(ResourceStringLoader.LookupString(1372556108), null);
        return new ExportResult(MessageFactory.tdf, ExportStatus.FAILED);
      }
    }

    Logger.LogDebug(ResourceStringLoader.LookupString(1372556057), null);
    return new ExportResult(null, ExportStatus.SUCCESS);
  }

  private static bool ValidateAll(List<FmUploadData> uploadData) {
    FmUploadDataValidator validator = new FmUploadDataValidator();
    foreach (FmUploadData data in uploadData) {
      if (validator.Validate(data).IsValid) {
        continue;
      }
      Logger.LogError(ResourceStringLoader.LookupString(1372556020), null);
      return false;
    }
    return true;
  }

  public LookupStatus Rollback(List<long> uploadIds) {
    Logger.LogDebug(string.Format(ResourceStringLoader.LookupString(1372555969), uploadIds.Count), null);

    RollbackResponseEnum response;
    try {
      response = _rpcClient.Rollback(uploadIds);
    } catch (Exception ex) {
      // Unlike ConvertItems, a failure of the rollback call is rethrown as ConflictException2
      // wrapping the original exception.
      throw new ConflictException2(ResourceStringLoader.LookupString(1372555951), ex);
    }

    switch (response) {
      case RollbackResponseEnum.UploadAlreadyCommitted:
        Logger.LogDebug(ResourceStringLoader.LookupString(1372555882), null);
        return LookupStatus.AlreadyCommitted;
      case RollbackResponseEnum.RollbackSuccessful:
        Logger.LogDebug(ResourceStringLoader.LookupString(1372555819), null);
        return LookupStatus.Success;
      // A commit still in progress is reported the same as an upload already committed.
      case RollbackResponseEnum.CommitInProgress:
        Logger.LogDebug(ResourceStringLoader.LookupString(1372556796), null);
        return LookupStatus.AlreadyCommitted;
      // UnknownError and any response not listed above map to Error.
      case RollbackResponseEnum.UnknownError:
      default:
        Logger.LogError(ResourceStringLoader.LookupString(1372556717), null);
        return LookupStatus.Error;
    }
  }

  private static FmUploadData CreateUploadData(ItemBundle bundle, long buildingId, long buildingBaseId) {
    FmUploadData data = new FmUploadData();
    data.BuildingModelIds = bundle.GetItems()?.Select(session => session.vap.uri).ToList();
    data.BuildingBaseId = buildingBaseId;
    // Without a source, the base model id is 0, which ConvertItems counts as no base model; room
    // mappings then default to an empty list and BIMData to null.
    data.BaseBuildingModelId = bundle.GetSource()?.vap.urj ?? 0L;
    data.RoomLevelMappings = bundle.GetSource()?.vaq.dda ?? new List<RoomLevelMapping>();
    data.BIMData = bundle.GetSource() != null
      ? new Commit3dFM {
        ModelId = bundle.GetSource().vap.uri,
        BuildingId = buildingId,
        Surroundings = false,
        Gridlines = false,
        Rooms = false
      }
      : null;
    return data;
  }
}
