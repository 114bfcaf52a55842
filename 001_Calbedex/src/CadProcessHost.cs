/*
 * Runs a model-validation renderer as a separate process and receives its messages over a named
 * pipe. CanExecute gates the command on project state and module access. ExecuteCore then builds a
 * launch argument from the project id, a client identifier and a per-instance GUID, starts the
 * renderer, and waits for connections on an inbound pipe whose name ends with that same GUID. Each
 * line read from the pipe is posted through ActionRunner to HandleMessage, which either forwards
 * it to the subclass's sink and raises the host window or shows a crash dialog. The renderer
 * exiting closes the plugin, and disposal kills the renderer and releases the pipe.
 */
using System;
using System.Diagnostics;
using System.IO.Pipes;
using System.Runtime.InteropServices;
using System.Threading;
using Calbedex.Plugins.Core.RPC;
using static TalbeZa.Core.SharedCommands.MessageBoxCommands;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

internal abstract class CadProcessHost : PluginBase
{
    /// <summary>
    /// Set by LaunchModelValidationRenderer. A non-null value is what _restartExistingRenderWorker
    /// checks for, and Dispose2 kills and clears it.
    /// </summary>
    private Process _rendererProcess;
    /// <summary>
    /// Created once, on the first call to GetCalbedexModelValidationViewLaunchData, and reused
    /// afterwards, so the pipe name and every launch argument carry the same GUID.
    /// </summary>
    private Guid _rendererProcessId;
    /// <summary>
    /// Stored when listening starts so that Dispose2 can dispose it.
    /// </summary>
    private NamedPipeServerStream _pipeServerStream;

    /// <summary>
    /// Set by Dispose2 and checked in ManageClientMessages, so a connection callback that runs
    /// after disposal returns without touching the stream.
    /// </summary>
    private bool _disposed;

    /// <summary>
    /// Receives the raw JSON text of accepted renderer messages from HandleMessage.
    /// </summary>
    protected abstract ILogSink GetMessageHandler();

    /// <summary>
    /// Its ToString() text starts the client-side identifier in the launch argument.
    /// </summary>
    protected abstract CADProgramEnum GetProgramKind();

    /// <summary>
    /// Win32 call used by BringToFront to raise the host's main window.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "SetForegroundWindow", CharSet = CharSet.Auto, SetLastError = true)]
    private static extern bool SetForegroundWindow(IntPtr hWnd);

    /// <summary>
    /// Returns false and closes in three cases. The first is a current project that is a site
    /// project; a message box is shown with buttons that do nothing, and the case is logged. The
    /// second is no project, even after one reconnect attempt. The third is missing
    /// model-validation module access. Otherwise it reports whether a project is current.
    /// </summary>
    public override bool CanExecute()
    {
        if (GetHost().HasCurrentProject() && SessionManager.IsSiteProject())
        {
            var title = Localizer.Translate(StringResolver.Resolve(539597300));

            string message = Localizer.Translate(StringResolver.Resolve(539601136));

            StoreGateway.ShowMessage(title, message, MessageBoxButtons.Ok, delegate ()
            {
            }, new MessageBoxButtonDefinition[]
            {
                new MessageBoxButtonDefinition
                {
                    ButtonKind = MessageBoxButtons2.Default,
                    ButtonLabel = Localizer.Translate(StringResolver.Resolve(539597087)),
                    ClickAction = delegate ()
                    {
                    }
                }
            });

            Logger.Log(StringResolver.Resolve(539600934), null);

            Close();

            return false;
        }
        // The returned entry is not kept; LaunchModelValidationRendererProcess resolves the entry
        // again for the same site id.
        RendererCache.Resolve(GetHost().GetSiteContext().GetSiteId());

        if (!GetHost().HasCurrentProject())
        {
            // Only one reconnect is tried, and the project check is repeated because the reconnect
            // need not produce a project.
            SessionPlugin.Reconnect(GetContext());
            if (!GetHost().HasCurrentProject())
            {
                Close();

                return false;
            }
        }

        // OnLaunchRequested repeats this same access check for later launch requests.
        if (!SessionManager.CheckCadModuleAccess(CADModulesEnum.ModelValidation, true))
        {
            Close();

            return false;
        }
        return GetHost().HasCurrentProject();
    }

    protected override void ExecuteCore()
    {
        Logger.Log(StringResolver.Resolve(539600987), null);
        StartModelValidationClient();
    }

    /// <summary>
    /// The renderer is killed only if it is still running. _disposed is set before the pipe is
    /// disposed, so a later connect callback sees the flag and exits.
    /// </summary>
    protected override void Dispose2(bool disposing)
    {
        if (_rendererProcess != null && !_rendererProcess.HasExited)
        {
            _rendererProcess.Kill();
        }

        _rendererProcess = null;

        _disposed = true;

        _pipeServerStream?.Dispose();

        _pipeServerStream = null;

        base.Dispose2(true);
    }

    /// <summary>
    /// The launch data must be built first, because that call creates the GUID used in the pipe
    /// name. The pipe exists as soon as it is constructed, which is before the renderer starts.
    /// </summary>
    private void StartModelValidationClient()
    {
        var launchData = GetCalbedexModelValidationViewLaunchData();

        string pipeUniqueName = StringResolver.Resolve(539602875) + _rendererProcessId.ToString();

        // Inbound only, with a single server instance. Message mode and asynchronous options let
        // BeginWaitForConnection be used.
        NamedPipeServerStream pipeServerStream = new NamedPipeServerStream(pipeUniqueName, PipeDirection.In, 1, PipeTransmissionMode.Message, PipeOptions.Asynchronous);

        if (LaunchModelValidationRenderer(launchData))
        {
            ListenForClientMessages(pipeServerStream);
        }
        else
        {
            Close();
        }
    }

    /// <summary>
    /// Returns false when no process was started. EnableRaisingEvents must be true, or Exited never
    /// fires and the plugin would stay open after the renderer ends.
    /// </summary>
    private bool LaunchModelValidationRenderer(string launchData)
    {
        _rendererProcess = LaunchModelValidationRendererProcess(launchData);
        if (_rendererProcess == null)
        {
            return false;
        }

        _rendererProcess.EnableRaisingEvents = true;
        _rendererProcess.Exited += (e, b) => Close();

        return true;
    }

    /// <summary>
    /// Starts the executable resolved for the current site, passing the launch string as its
    /// argument through shell execute. A Win32Exception is logged, the cache entry is invalidated
    /// and null is returned, which the caller treats as a failed launch.
    /// </summary>
    private Process LaunchModelValidationRendererProcess(string fileUri)
    {
        Process result = null;

        RendererCache.Entry rendererEntry = RendererCache.Resolve(GetHost().GetSiteContext().GetSiteId());

        ProcessStartInfo processStartInfo = new ProcessStartInfo(RendererCache.GetExecutablePath(rendererEntry), fileUri);
        processStartInfo.UseShellExecute = true;
        try
        {
            Process process = System.Diagnostics.Process.Start(processStartInfo);
            result = process;
        }
        catch (System.ComponentModel.Win32Exception ex)
        {
            Logger.Log(StringResolver.Resolve(539602862), ex);
            RendererCache.Invalidate(rendererEntry);
            result = null;
        }

        return result;
    }

    private void ListenForClientMessages(NamedPipeServerStream pipeServerStream)
    {
        _pipeServerStream = pipeServerStream;
        // The stream is passed as async state so that the callback can recover it.
        pipeServerStream.BeginWaitForConnection(ManageClientMessages, pipeServerStream);
    }

    /// <summary>
    /// Each call handles one connection: it reads one line, disconnects, and re-arms the wait
    /// before processing, so the next message can connect. A null line, where the client closed
    /// without writing, is dropped.
    /// </summary>
    private void ManageClientMessages(IAsyncResult iar)
    {
        NamedPipeServerStream pipe = (iar.AsyncState as NamedPipeServerStream);

        if (pipe == null || _disposed) { return; }

        pipe.EndWaitForConnection(iar);

        System.IO.StreamReader sr = new System.IO.StreamReader(pipe);

        var request = sr.ReadLine();

        // Disconnect must come before BeginWaitForConnection, because the single server instance
        // cannot accept a new client while one is still connected.
        pipe.Disconnect();

        pipe.BeginWaitForConnection(ManageClientMessages, pipe);

        if (request == null) { return; }

        // Attempt to lock the Monitor; if the lock is held by another thread, return immediately
        if (!Monitor.TryEnter(_asyncLock, 0))
        {
            // A message that arrives while HandleMessage holds the lock is dropped here.
            return;
        }

        // The lock has been acquired, continue processing
        Monitor.Exit(_asyncLock);

        // The work runs through ActionRunner rather than on the pipe callback thread.
        ActionRunner.Post(delegate (object inputParameter)
        {
            HandleMessage(request);
        }, null);
    }

    /// <summary>
    /// The client identifier is the program kind, then a resolved separator, then the current
    /// process id. The launch string is formatted from the site title joined to a resolved
    /// template, with arguments {0} project id, {1} client identifier and {2} GUID.
    /// </summary>
    private string GetCalbedexModelValidationViewLaunchData()
    {
        if (_rendererProcessId == Guid.Empty)
        {
            _rendererProcessId = Guid.NewGuid();
        }

        string clientSideIdentifier = GetProgramKind().ToString() + StringResolver.Resolve(539602908) + Process.GetCurrentProcess().Id;

        string projectId = CurrentHost().GetCurrentProject().Id.ToString();

        string fileUri = string.Format(
            CurrentHost().GetSiteTitle() + StringResolver.Resolve(539602900),
            projectId,
            clientSideIdentifier,
            _rendererProcessId);

        Logger.Verbose(StringResolver.Resolve(539602728) + fileUri, null);

        return fileUri;
    }

    /// <summary>
    /// Static, so it is shared by every instance of every subclass, and messages are handled one at
    /// a time across the whole process.
    /// </summary>
    private static readonly object _asyncLock = new object();

    protected void HandleMessage(string request)
    {
        lock (_asyncLock)
        {

            // Only a message of the expected kind is forwarded and brings the host window forward;
            // any other kind shows the crash dialog. An unparsable request or a missing key counts
            // as another kind.
            JObject message;
            try
            {
                message = JObject.Parse(request);
            }
            catch (JsonReaderException)
            {
                RendererCache.ShowCrashMessage();
                return;
            }
            if (((message[StringResolver.Resolve(539602696)] as JValue)?.Value<string>() == StringResolver.Resolve(539602810)))
            {
                // The original request text is written to the sink, not the parsed object.
                GetMessageHandler().Write(request);
                BringToFront();
                return;
            }

            // some issue in one of the views, display dialog
            RendererCache.ShowCrashMessage();
        }
    }

    protected void BringToFront()
    {
        // Raises the host process's own main window, not the renderer's window.
        SetForegroundWindow(Process.GetCurrentProcess().MainWindowHandle);
    }

    // When the  renderer already exists, we need to be able to focus again
    private void _restartExistingRenderWorker()
    {
        if (_rendererProcess == null)
        {
            return;
        }

        var launchData = GetCalbedexModelValidationViewLaunchData();

        // Relaunches with a fresh launch string built with the same GUID. The returned process is
        // not stored, and no new pipe is created, so messages keep arriving on the existing pipe.
        LaunchModelValidationRendererProcess(launchData);
    }

    /// <summary>
    /// Access is checked again on every launch request; without it the plugin closes.
    /// </summary>
    protected override void OnLaunchRequested(ExportEventArgs launchData)
    {
        base.OnLaunchRequested(launchData);

        if (SessionManager.CheckCadModuleAccess(CADModulesEnum.ModelValidation, true))
        {
            _restartExistingRenderWorker();
        }
        else
        {
            Close();
        }
    }

    protected sealed override void OnInitialized() { }

    protected override void OnPrepare() { }

    protected override void ProcessRequest(string endpoint, Notifier.NotificationKind kind, int viewLaunch) { }
}
