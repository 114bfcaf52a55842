/*
 * Turns a list of item groups into upload records, checks every record before any is sent, then
 * uploads them one at a time through the error-handling service and reports the outcome as an
 * ExportResult. The version id and building model id given to the constructor are stamped onto
 * every record. A failed upload stops the loop, and ConvertIds is the separate step that asks the
 * server to roll back chunks already sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class FmUploader : IIdListConverter
{
    private readonly ServerErrorHandler _fmUploadApiService;
    private readonly long _versionId;
    private readonly long _buildingModelId;
    public FmUploader(ServerErrorHandler fmUploadService, long committedVersionId, long buildingBaseId)
    {
        _fmUploadApiService = fmUploadService;
        _versionId = committedVersionId;
        _buildingModelId = buildingBaseId;
    }

    public ExportResult ConvertToResult(List<ItemGroup2> chunkData)
    {
        FileLogger.Info("StartUpload");

        // Every record gets the same version id and building model id, so one uploader instance
        // serves a single commit.
        var data = chunkData.Select(to => Create3DFm(to, _versionId, _buildingModelId)).ToList();

        // Validation runs over the whole list first, so one invalid chunk means nothing is
        // uploaded at all.
        if (!ValidateAllChunks(data))
            return new ExportResult(MessageCatalog.MessageTemplate007, ExportStatus.FAILED);

        foreach (var d in data)
        {
            // A chunk counts one regular model when it has a nonzero base model id; the rest of
            // its model ids are logged as joined, e.g. four ids with a base gives "1/3".
            var regular = d.BaseBuildingModelId != 0 ? 1 : 0;
            var joinedWithBase = (d.BuildingModelIds?.Count ?? 0) - regular;

            FileLogger.Debug($"Sending {regular}/{joinedWithBase} chunk data");

            try
            {
                var status = _fmUploadApiService.UploadFmData(d);

                // Sending stops at the first failed chunk, and chunks sent before it stay on the
                // server unless ConvertIds is called.
                if (!status)
                {
                    FileLogger.Error("Uploading data failed, could not continue handling other chunks!");
                    return new ExportResult(MessageCatalog.MessageTemplate007, ExportStatus.FAILED);
                }
            }
            catch (Exception e)
            {
                FileLogger.Error("Error uploading data to Calbedex!", e);

                return new ExportResult(MessageCatalog.MessageTemplate007, ExportStatus.FAILED);
            }
        }
        FileLogger.Debug("All chunks uploaded successfully!");

        return new ExportResult(null, ExportStatus.SUCCESS);
    }

    /// <summary>
    /// Stops at the first chunk that fails validation; an empty list passes, so ConvertToResult
    /// then returns SUCCESS without any upload call.
    /// </summary>
    private static bool ValidateAllChunks(List<FmUploadData> chunkData)
    {
        FmUploadDataValidator validator = new();
        foreach (var to in chunkData)
        {
            if (!validator.Validate(to).IsValid)
            {
                FileLogger.Error("Chunk validation unsucessful. Upload aborted.");
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Both an already-committed upload and a commit in progress map to UPLOAD_COMMITTED_DATA;
    /// UnknownError and any other response value map to ERROR, while a failure to send the request
    /// is rethrown wrapped in KeyBuilder.
    /// </summary>
    public ResultCode ConvertIds(List<long> uploadedChunksIds)
    {
        FileLogger.Debug($"Deleting uploaded chunks on Calbedex:  Amount {uploadedChunksIds.Count}");
        RollbackResponseEnum status;
        try
        {
            status = _fmUploadApiService.Rollback(uploadedChunksIds);
        }
        catch (Exception e)
        {
            throw new KeyBuilder($"Failed rolling back uploaded chunks!Failed to send rollback request!", e);
        }

        switch (status)
        {
            case RollbackResponseEnum.UploadAlreadyCommitted:
                FileLogger.Debug($"Chunks already committed: had to export again");
                return ResultCode.UPLOAD_COMMITTED_DATA;
            case RollbackResponseEnum.RollbackSuccessful:
                FileLogger.Debug($"Successfully rolled back uploaded chunks!");
                return ResultCode.SUCCESS;
            case RollbackResponseEnum.CommitInProgress:
                FileLogger.Debug($"Commit is in progress: had to export again");
                return ResultCode.UPLOAD_COMMITTED_DATA;
            case RollbackResponseEnum.UnknownError:
            default:
                FileLogger.Error($"Failed to rollback! Try again later!");
                return ResultCode.ERROR;
        }
    }

    /// <summary>
    /// Model ids come from each item's Result.Start and the base model id from the owner's
    /// Result.End, or 0 without an owner; BIMData is built only when an owner exists, with all
    /// three feature flags off.
    /// </summary>
    private static FmUploadData Create3DFm(ItemGroup2 chunkData, long baseVersionId, long baseBuildingBaseId)
    {
        // required parameters

        return new FmUploadData()
        {
            BuildingModelIds = chunkData.GetItems()?.Select(e => e.Result.Start).ToList(),
            BuildingBaseId = baseBuildingBaseId,
            BaseBuildingModelId = chunkData.GetOwner()?.Result.End ?? 0L,

            // Add geometry collected into the data
            RoomLevelMappings = chunkData.GetOwner()?.Settings.RoomLevelMappings ?? [],
            BIMData = chunkData.GetOwner() != null ? new Commit3dFM()
            {
                ModelId = chunkData.GetOwner().Result.Start,
                BuildingId = baseVersionId, //BASE ID to keep reference to original model post commit
                Surroundings = false,
                Gridlines = false,
                Rooms = false,
            } : null,
        };
    }
}
