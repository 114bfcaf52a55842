/*
 * Sends bundle data to an upload service through the ErrorResponseHandler given at construction.
 * UploadBundles turns each bundle into an FmUploadData with CreateUploadData. It then uploads them
 * one at a time and returns a failed LayoutResult at the first exception or false reply.
 * ApplyExportOptions attaches room-to-level mappings to a WebFileUpload when the package is
 * flagged. Rollback maps the service's rollback reply to an IndexResult.
 */
using System.Linq;
using System.Collections.Generic;
using System;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class FmUploadController : IExportService
{
    private readonly ErrorResponseHandler responseHandler;

    public FmUploadController(ErrorResponseHandler handler)
    {
        responseHandler = handler;
    }

    public LayoutResult UploadBundles(List<ItemBundle> bundles, int buildingId, int buildingBaseId)
    {
        // ToList builds every payload before the first upload, so an exception inside
        // CreateUploadData propagates before anything is sent; an empty bundle list goes straight
        // to SUCCESS.
        foreach (var uploadData in bundles.Select(current => CreateUploadData(current, buildingId, buildingBaseId)).ToList())
        {
            bool flag;
            try
            {
                flag = responseHandler.UploadFmData(uploadData);
            }
            catch (Exception exception)
            {
                FileLogger.Error(StringResolver.Resolve(539558585), exception);
                // Bundles uploaded in earlier iterations are not undone here; the caller only
                // receives the failed result.
                return new LayoutResult(ErrorCatalog.fzq, ExportStatus.FAILED);
            }

            // A false reply ends the loop the same way as an exception, but no exception object is
            // logged.
            if (!flag)
            {
                FileLogger.Error(StringResolver.Resolve(539558544), null);
                return new LayoutResult(ErrorCatalog.fzq, ExportStatus.FAILED);
            }
        }

        return new LayoutResult(null, ExportStatus.SUCCESS);
    }

    public void ApplyExportOptions(ExportPackage package, PluginFileBase file, List<PluginDataItem> items)
    {
        WebFileUpload webFileUpload;

        if (!package.IsFlagged())
        {
            return;
        }

        // One mapping per item, in item order: the primary text becomes the room id and the
        // secondary text the level id.
        List<RoomLevelMapping> roomLevelMappings = items.Select(r => new RoomLevelMapping()
            {RoomUniqueId = r.GetPrimaryText(), LevelUniqueId = r.GetSecondaryText()}).ToList();

        // For files of any other type the mappings are built and then dropped.
        webFileUpload = file as WebFileUpload;
        if (webFileUpload != null)
        {
            webFileUpload.SetRoomLevelMappings(roomLevelMappings);
        }
    }

    public IndexResult Rollback(List<int> uploadIds)
    {
        RollbackResponseEnum rollbackResponseEnum;
        try
        {
            rollbackResponseEnum = responseHandler.Rollback(uploadIds);
        }
        catch (Exception ex)
        {
            // Service errors are rethrown wrapped, unlike UploadBundles which converts them to a
            // failed result.
            throw new IdListFormatter(StringResolver.Resolve(539558629), ex);
        }

        // UploadAlreadyCommitted and CommitInProgress both map to bok; UnknownError and any
        // unlisted value map to boj.
        switch (rollbackResponseEnum)
        {
            case RollbackResponseEnum.UnknownError:
                FileLogger.Error(StringResolver.Resolve(539558440), null);
                return IndexResult.boj;
            case RollbackResponseEnum.UploadAlreadyCommitted:
                FileLogger.Info(StringResolver.Resolve(539558502), null);
                return IndexResult.bok;
            case RollbackResponseEnum.RollbackSuccessful:
                FileLogger.Info(StringResolver.Resolve(539558311), null);
                return IndexResult.bol;
            case RollbackResponseEnum.CommitInProgress:
                FileLogger.Info(StringResolver.Resolve(539558384), null);
                return IndexResult.bok;
            default:
                return IndexResult.boj;
        }
    }

    /// <summary>
    /// A null source yields base model id 0, an empty mapping list and null BIMData; otherwise
    /// BIMData carries the source's model id and the given building id, with surroundings,
    /// gridlines and rooms all switched off.
    /// </summary>
    private static FmUploadData CreateUploadData(ItemBundle bundle, int buildingId, int buildingBaseId)
    {
        return new FmUploadData
        {
            BuildingModelIds = bundle.GetItems().Select(exporter => exporter.tfn.tkz).ToList(), BuildingBaseId = buildingBaseId, BaseBuildingModelId = bundle.GetSource()?.tfn.tla ?? 0,
            RoomLevelMappings = bundle.GetSource()?.RoomLevelMappings ?? new List<RoomLevelMapping>(), BIMData = bundle.GetSource() != null
                ? new Commit3d
                {
                    ModelId = bundle.GetSource().tfn.tkz, BuildingId = buildingId, Surroundings = false, Gridlines = false, Rooms = false
                }
                : null
        };
    }
}
