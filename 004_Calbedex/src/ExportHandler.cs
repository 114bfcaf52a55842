/*
 * Uploads export items to one project folder through IProjectApi and checks whether models were
 * already exported. BuildMapping wraps each item in an UploadBatch, validates every batch before
 * any upload, then uploads them one by one. LoadMapping asks the API for a model status and maps
 * it to a MappingStatus. Both methods use the project and folder ids fixed at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class ExportHandler : IMappingSource
{
    private readonly IProjectApi _api;
    private readonly EntityId _projectId;
    private readonly long _folderId;

    public ExportHandler(IProjectApi api, EntityId projectId, long folderId)
    {
        _api = api;
        _projectId = projectId;
        _folderId = folderId;
    }

    public ExportResult BuildMapping(List<ExportItem> items)
    {
        DiagnosticLogger.LogInfo(StringTable.Get(-1170405576), null);
        List<UploadBatch> batches = items.Select(item => new UploadBatch(item)).ToList();
        // Validation runs over all batches first, so one invalid batch stops the export before
        // anything is uploaded.
        if (!AreValid(batches))
        {
            return new ExportResult(ErrorFactory.ErrorMessage007, ExportStatus.FAILED);
        }

        // Batches upload in list order; an empty item list uploads nothing and still reports
        // success.
        foreach (UploadBatch batch in batches)
        {
            string kind = batch.Document?.Content == null ? StringTable.Get(-1170405531) : StringTable.Get(-1170405523);
            DiagnosticLogger.LogDebug(string.Format(StringTable.Get(-1170405507), kind, batch.Elements.Count), null);
            try
            {
                _api.UploadDocument(_projectId, batch.Document, batch.Elements, _folderId);
            }
            catch (Exception exception)
            {
                DiagnosticLogger.LogError(StringTable.Get(-1170405461), exception);
                return new ExportResult(ErrorFactory.ErrorMessage007, ExportStatus.FAILED);
            }
        }

        DiagnosticLogger.LogDebug(StringTable.Get(-1170405480), null);
        return new ExportResult(null, ExportStatus.SUCCESS);
    }

    /// <summary>
    /// Returns false at the first batch the validator rejects and logs it; later batches are not
    /// checked.
    /// </summary>
    private static bool AreValid(List<UploadBatch> batches)
    {
        var validator = new UploadBatchValidator();
        foreach (UploadBatch batch in batches)
        {
            if (validator.Validate(batch).IsValid)
            {
                continue;
            }
            DiagnosticLogger.LogError(StringTable.Get(-1170405384), null);
            return false;
        }
        return true;
    }

    public MappingStatus LoadMapping(List<long> ids)
    {
        DiagnosticLogger.LogDebug(string.Format(StringTable.Get(-1170405846), ids.Count), null);
        ModelLookupStatus status;
        try
        {
            status = _api.GetModels(_projectId, ids);
        }
        catch (Exception exception)
        {
            throw new ExportException(StringTable.Get(-1170405859), exception);
        }

        switch (status)
        {
            case ModelLookupStatus.Exported:
                DiagnosticLogger.LogDebug(StringTable.Get(-1170405795), null);
                return MappingStatus.AlreadyExported;
            case ModelLookupStatus.NotExported:
                DiagnosticLogger.LogDebug(StringTable.Get(-1170405733), null);
                return MappingStatus.Success;
            // A partial export counts as already exported, so only NotExported yields Success.
            case ModelLookupStatus.PartiallyExported:
                DiagnosticLogger.LogDebug(StringTable.Get(-1170405695), null);
                return MappingStatus.AlreadyExported;
            // Error and any status not listed here both map to Failed.
            case ModelLookupStatus.Error:
            default:
                DiagnosticLogger.LogError(StringTable.Get(-1170400913), null);
                return MappingStatus.Failed;
        }
    }
}
