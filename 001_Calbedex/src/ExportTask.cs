/*
 * Runs one upload export when a coordinator asks for it. Start checks the coordinator, its request
 * info, the workflow and the subclass's TryValidate, then registers a run handler and calls
 * Execute. Each time the handler fires, it authenticates, runs RunExport, turns any exception into
 * a failed result and reports that result to the coordinator. While the handler works, _isRunning
 * is set, so a second firing during a run logs a warning and returns.
 */
using System;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using static TalbeZa.Core.SharedCommands.MessageBoxCommands;

internal abstract partial class ExportTask<TModel> where TModel : ProjectDataModel
{
    private readonly UploadWorkflowBase<TModel> _workflow;
    private readonly UploadCoordinator _coordinator;
    /// <summary>
    /// True only between a successful authentication and the end of the handler.
    /// </summary>
    private bool _isRunning;

    protected abstract bool TryValidate(out string error);

    protected ExportTask(UploadCoordinator coordinator, UploadWorkflowBase<TModel> workflow)
    {
        _coordinator = coordinator;
        _workflow = workflow;
    }

    public void Start()
    {
        string error;
        if (!CanStart(out error))
        {
            FileLogger.Warn(StringResolver.Resolve(539581193) + error + StringResolver.Resolve(539598418), null);
            return;
        }

        OnStarting();
        _coordinator.RegisterRunHandler(new EventHandler((sender, args) =>
        {
            if (_isRunning)
            {
                FileLogger.Warn(StringResolver.Resolve(539581282), null);
                return;
            }

            string authError;
            // A failed authentication leaves the flag false, so a later firing can try again.
            _isRunning = TryAuthenticate(out authError);
            if (!_isRunning)
            {
                FileLogger.Info(StringResolver.Resolve(539581103) + authError + StringResolver.Resolve(539598418), null);
                return;
            }

            ExportResult result = null;
            try
            {
                result = RunExport();
            }
            catch (Exception ex)
            {
                FileLogger.Error(StringResolver.Resolve(539581061), ex);
                // Exceptions become a FAILED result, so the coordinator still gets a result and
                // the flag below is still reset.
                result = ExportResult.CreateError(ExportStatus.FAILED, ErrorCatalog.UnexpectedExportError, false, string.Empty);
            }

            _coordinator.ReportResult(result);
            _isRunning = false;
            ReportStatus(result);
        }));
        _coordinator.Execute();
    }

    protected virtual void OnStarting()
    {
        FileLogger.Info(StringResolver.Resolve(539581035), null);
    }

    protected virtual bool TryAuthenticate(out string error)
    {
        FileLogger.Info(StringResolver.Resolve(539580999), null);
        ExportResult result = ExportResult.Create(ExportStatus.PROCESSING);
        result.Message = StringResolver.Resolve(539580842);
        // Publishes the processing status through the same path as workflow status events; this
        // default always succeeds, though it still sets error.
        OnStatusChanged(this, new FileEventArgs(result, string.Empty, string.Empty));
        error = StringResolver.Resolve(539580816);
        return true;
    }

    protected virtual void ReportStatus(ExportResult result)
    {
        FileLogger.Info(string.Format(StringResolver.Resolve(539580802), result?.Status), null);
    }

    protected virtual void ReportStatusDetail(ExportResult result)
    {
        FileLogger.Info(string.Format(StringResolver.Resolve(539580892), result?.Status, result?.Error.GetMessage()), null);
    }

    private bool HasEnoughDiskSpace()
    {
        double requiredSpace = GeometryHelpers.ConvertFromGigabytes(3d);
        long freeSpace = AppUtilities.GetFreeDiskSpace();
        // A negative free-space value skips the check; otherwise the user is prompted when free
        // space is below the limit from ConvertFromGigabytes(3d).
        if (freeSpace > -1L && freeSpace < requiredSpace)
        {
            MessageBoxOutcome? outcome = StoreGateway.QueryStatus(
                StringResolver.Resolve(539601248),
                ErrorCatalog.LowDiskSpaceTitle.GetText(),
                ErrorCatalog.LowDiskSpaceMessage.GetText());
            // Only an explicit Cancel stops the export; no answer or any other button lets it go
            // on.
            if (outcome.HasValue && outcome.Value == MessageBoxOutcome.Cancel)
            {
                return false;
            }
        }
        return true;
    }

    private void SubscribeToWorkflow()
    {
        _workflow.AddStatusHandler(new EventHandler<FileEventArgs>(OnStatusChanged));
        _workflow.AddLogHandler(new EventHandler<FileMapping>(OnFileMapped));
    }

    private void UnsubscribeFromWorkflow()
    {
        _workflow.RemoveStatusHandler(new EventHandler<FileEventArgs>(OnStatusChanged));
        // Removing through new delegate instances works because delegates compare equal by target
        // and method.
        _workflow.RemoveLogHandler(new EventHandler<FileMapping>(OnFileMapped));
    }

    private void OnFileMapped(object sender, FileMapping mapping)
    {
        // Both handlers do nothing when there is no coordinator.
        if (_coordinator == null)
        {
            return;
        }
        _coordinator.ReportFileMapping(mapping.DisplayName, mapping.Document.GetText(), mapping.Identifier);
    }

    private void OnStatusChanged(object sender, EventArgs args)
    {
        if (_coordinator == null)
        {
            return;
        }
        // args must be a FileEventArgs, or the cast throws.
        ExportResult result = ((FileEventArgs)args).GetFile();
        _coordinator.ReportResult(result);
    }

    private bool CanStart(out string error)
    {
        if (_coordinator == null)
        {
            error = StringResolver.Resolve(539580701);
            return false;
        }
        if (_coordinator.GetRequestInfo() == null)
        {
            error = StringResolver.Resolve(539580681);
            return false;
        }
        if (_workflow == null)
        {
            error = StringResolver.Resolve(539580789);
            return false;
        }
        // The checks run in this order and the first failure sets error; the subclass's own
        // validation runs last.
        return TryValidate(out error);
    }
}
