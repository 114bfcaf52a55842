/*
 * Sends grouped items to the project data source as updates of one issue and classifies
 * related-issue lookups, using the identifier and revision id captured by the primary constructor.
 * ConvertToResult wraps each group in a SpatialContext and validates every context before any
 * update is sent. It then calls UpdateIssue once per context, in group order. A validation failure
 * or the first update exception yields a FAILED result, while ConvertIds turns the data source's
 * lookup code into a ResultCode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class ExportJob(IProjectDataSource projectDataSource, Identifier2 identifier, long revisionId) : IIdListConverter
{
    public ExportResult ConvertToResult(List<ItemGroup2> groups)
    {
        FileLogger.Info(StringTable.kjf(1874084296), null);
        var contexts = groups.Select(group => new SpatialContext(group)).ToList();
        // Because validation runs over all contexts first, one invalid group prevents every
        // update, not just its own.
        if (!ValidateContexts(contexts)) return new ExportResult(MessageCatalog.MessageTemplate007, ExportStatus.FAILED);
        foreach (var context in contexts)
        {
            // The batch label depends only on whether the settings carry a target; it is used
            // for logging alone.
            var batchType = context.Settings?.Target == null ? StringTable.kjf(1874084245) : StringTable.kjf(1874084253);
            FileLogger.Debug(string.Format(StringTable.kjf(1874084237), batchType, context.Elements.Count), null);
            // An exception stops the loop at this context, and updates already sent for earlier
            // contexts are not undone here.
            try
            {
                projectDataSource.UpdateIssue(identifier, context.Settings, context.Elements, revisionId);
            }
            catch (Exception ex)
            {
                FileLogger.Error(StringTable.kjf(1874084187), ex);
                return new ExportResult(MessageCatalog.MessageTemplate007, ExportStatus.FAILED);
            }
        }

        FileLogger.Debug(StringTable.kjf(1874084200), null);
        return new ExportResult(null, ExportStatus.SUCCESS);
    }

    /// <summary>
    /// Returns at the first context that fails validation; an empty list passes, so ConvertToResult
    /// then reports SUCCESS without calling the data source.
    /// </summary>
    private static bool ValidateContexts(List<SpatialContext> contexts)
    {
        var validator = new SolteNex.ItemValidator4();
        foreach (var context in contexts)
            if (!validator.Validate(context).IsValid)
            {
                FileLogger.Error(StringTable.kjf(1874084104), null);
                return false;
            }

        return true;
    }

    public ResultCode ConvertIds(List<long> ids)
    {
        ExportResultCode code;
        FileLogger.Debug(string.Format(StringTable.kjf(1874084058), ids.Count), null);
        try
        {
            code = projectDataSource.GetRelatedIssues(identifier, ids);
        }
        catch (Exception ex)
        {
            // Unlike ConvertToResult, a lookup failure is not turned into a result but rethrown as
            // KeyBuilder with the original exception inside.
            throw new KeyBuilder(StringTable.kjf(1874084077), ex);
        }

        // UseFreeblization and MultipleSelections both map to FreeblizationRequired and
        // Unavailable maps to Ready; any other code is logged as an error and returns
        // FreeblizationFailed.
        switch (code)
        {
            case ExportResultCode.UseFreeblization:
                FileLogger.Debug(StringTable.kjf(1874084013), null);
                return ResultCode.FreeblizationRequired;
            case ExportResultCode.Unavailable:
                FileLogger.Debug(StringTable.kjf(1874083947), null);
                return ResultCode.Ready;
            case ExportResultCode.MultipleSelections:
                FileLogger.Debug(StringTable.kjf(1874083889), null);
                return ResultCode.FreeblizationRequired;
            default:
                FileLogger.Error(StringTable.kjf(1874091935), null);
                return ResultCode.FreeblizationFailed;
        }
    }
}
