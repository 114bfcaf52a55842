/*
 * Drives one upload job for an exporter type in a fixed order. Run checks that the context exists,
 * that a viewer panel is active, that the dispatcher is set, and that the subclass's TryGetInput
 * succeeds. It then calls OnBegin, subscribes PluginContactedHost to the context and starts the
 * plugin host process. When the host calls back, PluginContactedHost runs TryPrepare and
 * UploadToApi, turns any exception into a FAILED response, sends the outcome through the context
 * and calls OnFinished. OnBegin, TryPrepare, OnFinished and LogStatus are virtual hooks for
 * subclasses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using TalbeZa.Core.SharedCommands.MessageBoxCommands;

internal abstract partial class UploadJobBase<TExporter>
where TExporter : IPresentationPluginExporter
{
    private readonly Dispatcher<TExporter> _dispatcher;
    private readonly ExecutionContext _context;
    /// <summary>
    /// Set from a successful TryPrepare until the outcome has been sent. A host callback that
    /// arrives in that window is ignored instead of starting a second export.
    /// </summary>
    private bool _exportInProgress;

    protected abstract bool TryGetInput(out string reason);

    protected UploadJobBase(ExecutionContext context, Dispatcher<TExporter> dispatcher)
    {
        _context = context;
        _dispatcher = dispatcher;
    }

    public void Run()
    {
        if (!TryValidateExportState(out var reason))
        {
            DiagnosticLogger.LogDebug($"[UploadService.StartExport] Aborting. Export state invalid. Reason={reason}", null);
            return;
        }

        OnBegin();

        // Hook up the plugin host event, when exporting is done
        _context.AddPluginContactedHostHandler(new EventHandler(PluginContactedHost));

        // We are now ready to begin the actual exporting process.
        _context.StartPluginHostProcess();
    }

    private void PluginContactedHost(object sender, EventArgs e)
    {
        if (_exportInProgress)
        {
            DiagnosticLogger.LogDebug("[UploadService.PluginContactedHost] Ignoring PluginContactedHost while an export is already in progress.", null);
            return;
        }

        // TryPrepare sets the guard directly, so a failed preparation leaves it false and a later
        // callback can try again.
        _exportInProgress = TryPrepare(out var reason);
        if (!_exportInProgress)
        {
            DiagnosticLogger.LogInfo($"[UploadService.PluginContactedHost] Aborting export due to invalid export state. Reason={reason}", null);
            return;
        }

        ExportResponse exportOutcome = null;
        try
        {
            exportOutcome = UploadToApi();
        }
        catch (Exception ex)
        {
            DiagnosticLogger.LogError("[PluginContactedHost] An exception occurred while exporting models.", ex);
            // An exception from the upload still produces a FAILED outcome, so the host always
            // gets a status and the guard below is cleared.
            exportOutcome = ExportResponse.Create(ExportStatus.FAILED, ErrorFactory.ErrorMessage031, false, string.Empty);
        }

        _context.SendExportStatus(exportOutcome);
        _exportInProgress = false;

        OnFinished(exportOutcome);
    }

    /// <summary>
    /// Builds the id map in three passes. First, drawing files with both external ids set map
    /// NativeFileGuid to DrawingExternalId; a duplicate NativeFileGuid makes ToDictionary throw.
    /// Next, each exporter link adds or overwrites an entry under its key. Last, every child with
    /// an ExternalId in a mapped document is keyed to its document's file id combined with its own
    /// Guid, and a later duplicate ExternalId overwrites an earlier one.
    /// </summary>
    private void UpdateLinkMap(TExporter exporter)
    {
        var linkMap = new LinkMap();
        var drawingFiles = _context.GetExportSettings().DrawingFiles;
        linkMap.SetFileIds(drawingFiles
            .Where(file => file.IsDrawing() && !string.IsNullOrWhiteSpace(file.BuildingModelExternalId) && !string.IsNullOrWhiteSpace(file.DrawingExternalId))
            .ToDictionary(file => file.NativeFileGuid, file => file.DrawingExternalId));
        linkMap.SetElementIds(new Dictionary<string, string>());

        foreach (var link in exporter.LinkSettings.Links)
        {
            linkMap.GetFileIds()[link.GetKey()] = link.FileId;
        }

        var linkedDocuments = _context.GetModel().GetDocuments()
            .Where(document => linkMap.GetFileIds().ContainsKey(document.Guid) && document.GetChildren() != null)
            .ToList();
        foreach (var document in linkedDocuments)
        {
            foreach (var child in document.GetChildren())
            {
                if (child.ExternalId != null)
                {
                    linkMap.GetElementIds()[child.ExternalId] = IdHelper.Combine(linkMap.GetFileIds()[document.Guid], child.Guid);
                }
            }
        }

        exporter.LinkSettings.ApplyLinkMap(linkMap);
    }

    protected virtual void OnBegin()
    {
        DiagnosticLogger.LogInfo("Build: 20260202-090712", null);
    }

    /// <summary>
    /// Reports a PROCESSING status with page size 0 through OnStatusChanged before the upload
    /// starts, and always succeeds. Overrides can return false with a reason to abort the callback.
    /// </summary>
    protected virtual bool TryPrepare(out string reason)
    {
        DiagnosticLogger.LogInfo("[UploadService.UploadToAPIAsync] Beginning PluginContactedHost.", null);
        var query = new PageQuery();
        query.Api = ErrorFactory.ErrorMessage129;
        query.PageSize = 0;
        var response = ExportResponse.FromQuery(ExportStatus.PROCESSING, query);
        OnStatusChanged(this, new ExportStatusEventArgs(response, string.Empty, string.Empty));
        reason = "OK";
        return true;
    }

    protected virtual void OnFinished(ExportResponse response)
    {
        DiagnosticLogger.LogInfo(string.Format("[UploadService.LogUploadSummaryLine] Summary: Status={0}", response?.Status), null);
    }

    protected virtual void LogStatus(ExportResponse response)
    {
        DiagnosticLogger.LogInfo(string.Format("[UploadService.LogStatus] Status={0}, Message={1}", response?.Status, response?.Error?.FormatText() ?? string.Empty), null);
    }

    private bool CheckDiskSpace()
    {
        // Requires 3 GB. A free-space value of -1 or lower skips the check. The upload is refused
        // only when the user picks the primary button, so closing the dialog lets it continue.
        double requiredSpace = SizeUnits.GigabytesToBytes(3d);
        long freeSpace = AppPaths.GetFreeDiskSpace();
        if (freeSpace > -1L)
        {
            if (freeSpace < requiredSpace)
            {
                MessageBoxResult? result = Dialogs.ShowWarning("Upload", ErrorFactory.ErrorMessage032.Render(), ErrorFactory.ErrorMessage033.Render(), ErrorFactory.ErrorMessage134.FormatText(), ErrorFactory.ErrorMessage135.FormatText());
                if (result.HasValue && result.Value == MessageBoxResult.PrimaryButton)
                {
                    return false;
                }
            }
        }

        return true;
    }

    private bool CheckFileSizeLimits()
    {
        var selectedFiles = _context.GetExportSettings().SelectedFiles;
        List<string> fileGuids = selectedFiles.Select(file => file.NativeFileGuid).ToList() ?? new List<string>();
        if (_context.GetExportSettings().GetLimits().ExceedsFileSizeLimit(fileGuids))
        {
            MessageBoxResult? result = Dialogs.ShowWarning("Upload", ErrorFactory.ErrorMessage003.Render(), ErrorFactory.ErrorMessage074.Render(), ErrorFactory.ErrorMessage024.FormatText(), ErrorFactory.ErrorMessage023.FormatText());
            // Unlike the disk-space check, a dialog closed without a choice (no value) also
            // refuses the upload.
            if (!result.HasValue || result.Value == MessageBoxResult.PrimaryButton)
            {
                return false;
            }
        }

        return true;
    }

    private void RegisterEventHandlers()
    {
        _dispatcher.AddStatusChangedHandler(new EventHandler<ExportStatusEventArgs>(OnStatusChanged));
        _dispatcher.AddErrorHandler(new EventHandler<ExportErrorEventArgs>(OnError));
    }

    private void UnregisterEventHandlers()
    {
        _dispatcher.RemoveStatusChangedHandler(new EventHandler<ExportStatusEventArgs>(OnStatusChanged));
        _dispatcher.RemoveErrorHandler(new EventHandler<ExportErrorEventArgs>(OnError));
    }

    private void OnError(object sender, ExportErrorEventArgs e)
    {
        if (_context == null)
        {
            return;
        }

        _context.ReportError(e.Title, e.Error.Render(), e.Details);
    }

    /// <summary>
    /// Declared with EventArgs so it can serve both the dispatcher subscription and the direct call
    /// in TryPrepare. The cast throws if any other argument type arrives.
    /// </summary>
    private void OnStatusChanged(object sender, EventArgs e)
    {
        if (_context == null)
        {
            return;
        }

        var response = ((ExportStatusEventArgs)e).GetResponse();
        _context.SendExportStatus(response);
    }

    /// <summary>
    /// Runs the checks in this order so the context is known to exist before its viewer panel is
    /// read. The subclass input check runs last and supplies its own reason.
    /// </summary>
    private bool TryValidateExportState(out string reason)
    {
        if (_context == null)
        {
            reason = "Plugin host is not available.";
            return false;
        }

        var viewerPanel = _context.GetViewerPanel();
        var hasNoActivePanel = viewerPanel == null || !viewerPanel.GetIsActive();
        if (hasNoActivePanel)
        {
            reason = "No active presentationcommand document found.";
            return false;
        }

        if (_dispatcher == null)
        {
            reason = "Export settings were not found.";
            return false;
        }

        return TryGetInput(out reason);
    }
}
