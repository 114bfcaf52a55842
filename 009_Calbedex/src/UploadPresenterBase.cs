#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using static TalbeZa.Core.SharedCommands.MessageBoxCommands;

/// <summary>
/// Base class for upload commands.
/// Provides shared upload logic and event subscription management.
/// </summary>
/// <typeparam name="TPipelineActions">
/// The upload context type.
/// </typeparam>
internal abstract partial class UploadPresenterBase<TPipelineActions> where TPipelineActions : UploadContext
{
    private readonly UploadProcessor<TPipelineActions>? _processor;
    private readonly UploadPluginBase? _plugin;
    private bool _isRunning;

    protected UploadPresenterBase(
        UploadPluginBase? plugin,
        UploadProcessor<TPipelineActions>? processor)
    {
        _plugin = plugin;
        _processor = processor;
    }

    /// <summary>
    /// Checks preconditions, then defers the export until the plugin signals completion; TryLoad is
    /// called only after the handler is attached.
    /// </summary>
    public void Run()
    {
        // Any failure here stops before OnStarting, so no handler is subscribed and nothing is
        // loaded.
        if (!ValidatePreconditions(out string? message))
        {
            FileLogger.Debug(StringTable.Get(1874080996) + message + StringTable.Get(1874128287), null);
            return;
        }

        OnStarting();

        // Preconditions guarantee the plugin is non-null here, so the null-forgiving access holds.
        _plugin!.SubscribeCompleted(
            (_, _) =>
            {
                // Drops a completion signal that arrives while an export is still in progress.
                if (_isRunning)
                {
                    FileLogger.Debug(StringTable.Get(1874080957), null);
                    return;
                }

                // The flag is set from OnPrepare, so a refused preparation leaves it false and a
                // later signal can try again.
                _isRunning = OnPrepare(out var warningMessage);
                if (!_isRunning)
                {
                    FileLogger.Info(StringTable.Get(1874080842) + warningMessage + StringTable.Get(1874128287), null);
                    return;
                }

                ExportResult2? result = null;
                // Any exception becomes a FAILED result, so the plugin always receives a result
                // and the flag is cleared. The page's call arrives on a worker thread; the export
                // reads the model, so it runs on Revit's thread (the one ThreadHelper captured).
                try
                {
                    result = ThreadHelper.Send(RunExport);
                }
                catch (Exception ex)
                {
                    FileLogger.Error(StringTable.Get(1874080864), ex);
                    result = ExportResult2.CreateWithFlag(ExportStatus.FAILED, MessageCatalog.MessageTemplate031, false, string.Empty);
                }

                _plugin.SendExportResult(result);
                // Cleared before OnCompleted, so a signal raised from OnCompleted starts a new
                // run.
                _isRunning = false;
                OnCompleted(result);
            });

        _plugin.TryLoad();
    }

    /// <summary>
    /// Builds the upload context, asks about low disk space and overwrites, maps the uploaded
    /// files, and runs the processor with its events forwarded to the plugin.
    /// </summary>
    private ExportResult2 RunExport()
    {
        // A context that did not load fails the run; the error is empty unless validation failed.
        var context = _plugin!.PrepareUploadContext<TPipelineActions>(out var error);
        if (!context.GetIsLoaded())
        {
            var failed = ExportResult2.CreateWithFlag(ExportStatus.FAILED, error, false, string.Empty);
            OnFailed(failed);
            return failed;
        }

        // A refusal in either dialog goes back to the options without exporting.
        if (!HasEnoughDiskSpace() || !ConfirmOverwrite())
        {
            return ExportResult2.CreateWithFlag(ExportStatus.REFILL_OPTIONS, new MessageCatalog.FormattedMessage(string.Empty), false, string.Empty);
        }

        // The sheet export reads the drawing ids mapped here, so they are set before it runs.
        MapUploadedFiles(context);
        SubscribeProcessorEvents();
        ExportResult2 result;
        try
        {
            result = _processor!.Process(context);
        }
        finally
        {
            UnsubscribeProcessorEvents();
        }

        if (result?.Status is ExportStatus.FAILED or ExportStatus.CRITICAL_FAILURE or ExportStatus.CONNECTION_ERROR or ExportStatus.SERVER_REJECTED_AUTHENTICATION)
        {
            OnFailed(result);
        }

        return result;
    }

    /// <summary>
    /// Maps uploaded native files to their external ids.
    /// </summary>
    private void MapUploadedFiles(TPipelineActions pipelineActions)
    {
        var idMap = new DictionaryHolder();

        // Only drawings that have a building model id and a drawing id are seeded; a repeated
        // native guid makes ToDictionary throw.
        var nativeFiles = _plugin!.UploadModel().Files
            .Where(file => file.IsDrawing() && !string.IsNullOrWhiteSpace(file.BuildingModelExternalId) && !string.IsNullOrWhiteSpace(file.DrawingExternalId))
            .ToDictionary(file => file.NativeFileGuid, file => file.DrawingExternalId);
        idMap.SetPrimary(nativeFiles);
        idMap.SetSecondary(new Dictionary<string, string>());

        // Entries from the current grouping overwrite seeded ids with the same native guid.
        foreach (var upload in pipelineActions.Grouping.Items)
        {
            idMap.GetPrimary()[upload.GetNativeFileGuid()] = upload.DrawingExternalId;
        }

        // Only projects whose guid is in the primary map and that have items contribute secondary
        // entries.
        foreach (var project in _plugin.GetImportResult().GetRows().Where(x => idMap.GetPrimary().ContainsKey(x.Guid) && x.GetItems() != null).ToList())
        {
            foreach (var item in project.GetItems())
            {
                if (item.ItemName != null)
                {
                    // A later item with the same name replaces the earlier hash.
                    idMap.GetSecondary()[item.ItemName] = HashUtilities.ComputeHash(idMap.GetPrimary()[project.Guid], item.Guid);
                }
            }
        }

        pipelineActions.Grouping.AdjustFileOwningFolders(idMap);
    }
    
    /// <summary>
    /// Checks free disk space and asks whether to continue when it is low.
    /// </summary>
    private bool HasEnoughDiskSpace()
    {
        // Three gigabytes is the threshold below which the user is asked whether to continue.
        var requiredSpace = UnitConversion2.GigabytesToBytes(3d);
        var freeSpace = AppUtilities.GetFreeDiskSpace();

        // A negative free space value skips the check and lets the upload proceed.
        if (freeSpace > -1)
        {
            if (freeSpace < requiredSpace)
            {
                var result = MessageBoxService.QueryChoice(StringTable.Get(1874128295), MessageCatalog.MessageTemplate032.Render(),
                    MessageCatalog.MessageTemplate033.Render(), MessageCatalog.MessageTemplate134.ToText(), MessageCatalog.MessageTemplate135.ToText());
                // Only No aborts; any other choice continues.
                if (result is MessageBoxResult2.No)
                {
                    return false;
                }
            }
        }

        return true;
    }
    
    /// <summary>
    /// Checks if upload will overwrite previously uploaded files.
    /// </summary>
    private bool ConfirmOverwrite()
    {
        var overwriteGuids = (_plugin!.UploadModel().SelectedFiles.Select((PluginWeb_File file) => file.NativeFileGuid).ToList()) ?? new List<string>();
        if (_plugin!.UploadModel().PendingNames.Intersect(overwriteGuids).Any())
        {
            var result = MessageBoxService.QueryChoice(StringTable.Get(1874128295), MessageCatalog.MessageTemplate003.Render(), MessageCatalog.MessageTemplate074.Render(), MessageCatalog.MessageTemplate024.ToText(), MessageCatalog.MessageTemplate023.ToText());
            // A dismissed dialog with no result counts as a No.
            if (result == null || result.Value is MessageBoxResult2.No)
            {
                return false;
            }
        }

        return true;
    }
    
    /// <summary>
    /// Sets up processor event handling.
    /// </summary>
    private void SubscribeProcessorEvents()
    {
        // Both handlers must be removed with the same delegates in UnsubscribeProcessorEvents, or
        // they stay attached.
        _processor!.AddStatusChanged(OnStatusChanged);
        _processor!.AddMessageReported(OnMessageReported);
    }

    /// <summary>
    /// Unsubscribes from processor events.
    /// </summary>
    private void UnsubscribeProcessorEvents()
    {
        _processor!.RemoveStatusChanged(OnStatusChanged);
        _processor!.RemoveMessageReported(OnMessageReported);
    }
    
    /// <summary>
    /// Forwards a file warning to the plugin.
    /// </summary>
    private void OnMessageReported(object? sender, FileEntry e)
    {
        // Handlers can fire without a plugin; the event is then ignored.
        if (_plugin == null)
        {
            return;
        }

        _plugin.SendWarningForFile(e.Label, e.Source.Render(), e.Detail);
    }

    /// <summary>
    /// Forwards a status change to the plugin.
    /// </summary>
    private void OnStatusChanged(object? sender, EventArgs e)
    {
        if (_plugin == null)
        {
            return;
        }

        // The cast assumes the processor raises StatusEventArgs; other args throw.
        var status = ((StatusEventArgs)e).GetTarget();
        _plugin.SendExportResult(status);
    }
    
    /// <summary>
    /// Validates upload preconditions.
    /// </summary>
    /// <param name="message">Output message if validation fails.</param>
    /// <returns>True if validation passes, false otherwise.</returns>
    private bool ValidatePreconditions(out string? message)
    {
        // Order matters: the session is read from the plugin, so the plugin is checked first.
        if (_plugin is null)
        {
            message = StringTable.Get(1874080466);
            return false;
        }

        var session = _plugin.GetSession();
        if (session is null || !session.CanRead())
        {
            message = StringTable.Get(1874080510);
            return false;
        }

        if (_processor is null)
        {
            message = StringTable.Get(1874080407);
            return false;
        }

        return CheckPreconditions(out message);
    }
    
    /// <summary>
    /// Allows derived classes to perform custom validation.
    /// </summary>
    protected abstract bool CheckPreconditions(out string? message);

    /// <summary>
    /// Allows derived classes to act before the upload starts.
    /// </summary>
    protected virtual void OnStarting()
    {
        FileLogger.Info(StringTable.Get(1874080646), null);
    }

    /// <summary>
    /// Allows derived classes to prepare the upload; reports the processing status.
    /// </summary>
    protected virtual bool OnPrepare(out string? message)
    {
        // Sends a PROCESSING status to the plugin before the export runs; always returns true in
        // the base.
        FileLogger.Info(StringTable.Get(1874080674), null);

        var selection = new SelectionState2
        {
            Reference = MessageCatalog.MessageTemplate129,
            Index = 0
        };

        var processing = ExportResult2.CreateWithSettings(ExportStatus.PROCESSING, selection);
        OnStatusChanged(this, new StatusEventArgs(processing, string.Empty, string.Empty));
        message = StringTable.Get(1874080581);
        return true;
    }

    /// <summary>
    /// Allows derived classes to handle upload completion.
    /// </summary>
    protected virtual void OnCompleted(ExportResult2? result)
    {
        FileLogger.Info(string.Format(StringTable.Get(1874080631), result?.Status), null);
    }

    /// <summary>
    /// Allows derived classes to handle a failed upload.
    /// </summary>
    protected virtual void OnFailed(ExportResult2? result)
    {
        FileLogger.Info(string.Format(StringTable.Get(1874080529), result?.Status, result?.Data?.ToText() ?? string.Empty), null);
    }
}
