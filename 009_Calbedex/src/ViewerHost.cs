/*
 * Runs an external editor next to a web view plugin and receives its messages over a named pipe.
 * `ShouldLoad` decides whether the tool may open, checking platform, write access and module.
 * `OpenWindow` builds a command line from a per-instance pipe id, the session token and this
 * process's id, launches the editor and starts an asynchronous wait on the pipe. Each pipe
 * connection delivers one line; the callback re-arms the wait and posts the line to
 * `ProcessMessage`. `ProcessMessage` hands matching messages to the subclass's handler and raises
 * the host window. Editor exit closes the tool, and `Release` kills the editor, disposes the pipe
 * and sets `_disposed` to stop further callbacks.
 */
using static TalbeZa.Core.SharedCommands.MessageBoxCommands;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Runtime.InteropServices;
using System.Threading;

internal abstract class ViewerHost : WebViewPluginBase
{
    /// <summary>
    /// Subclasses supply the receiver for accepted editor messages and the token placed in the
    /// command line.
    /// </summary>
    protected abstract IValueSetter CreateMessageHandler();
    protected abstract BimSoftware GetSessionToken();

    [DllImport("user32.dll", SetLastError = true)]
    static extern bool SetForegroundWindow(IntPtr hWnd);

    /// <summary>
    /// Static, so one lock serves every host instance. It acts as a busy probe in the pipe callback
    /// and as the lock around `ProcessMessage`.
    /// </summary>
    static readonly object _sendProgressLocker = new object();

    protected override bool ShouldLoad()
    {
        IViewHost main = GetSession();
        ArgumentGuard.RequireNotNull(main, SolteNex.Language.KeyLabel.Label.SnapshotBackend, SolteNex.Language.KeyLabel.Validation.Requirements);
        // On macOS, a host with write access is told the tool is unavailable, and the tool closes.
        if (main.CanWrite())
        {
            if (StoreProvider.IsMacOs())
            {
                String header = MessageCatalog.MessageTemplate103.Render();
                String text = MessageCatalog.MessageTemplate145.Render();
                MessageBoxCommandData okButton = new MessageBoxCommandData
                {
                    ButtonType = MessageBoxButtonType.Ok,
                    Text = MessageCatalog.MessageTemplate001.Render(),
                    Callback = () => { }
                };
                MessageBoxService.ShowMessage(header, text, MessageBoxIconType2.Information, () => { }, new MessageBoxCommandData[] { okButton });
                FileLogger.Debug(SolteNex.Language.KeyLabel.SharedErrorLog.PluginError_Unknown_UnableToShowPluginWebPath, null);
                CloseTool();
                return false;
            }
        }

        // The mapped environment is discarded here; `StartProcess` maps it again when it needs it.
        EnvironmentLauncher.MapEnvironment(main.GetPanel().GetEnvironment());
        if (!main.CanWrite())
        {
            FileLogger.Warn(SolteNex.Language.KeyLabel.SharedErrorLog.PluginError_Unknown_UnableToOpenPluginWebPath, null);
            CloseTool();
            return false;
        }

        if (!StoreProvider.HasModule(PluginFeature.ModelValidation, true))
        {
            CloseTool();
            return false;
        }

        // Write access was already confirmed above, so this returns true.
        return main.CanWrite();
    }

    protected override void OpenWindow()
    {
        FileLogger.Debug(SolteNex.Language.KeyLabel.SharedView.PluginView_Progress_CollectedInformation, null);
        EditorShowDrawingCommandsStart();
    }

    protected override void Release(bool disposing)
    {
        // Kills the editor only if it is still running, so a process that has already exited is
        // not touched.
        if (_editorProcess != null && !_editorProcess.HasExited)
        {
            _editorProcess.Kill();
        }

        _editorProcess = null;
        // Set before the pipe is disposed, so a connection callback arriving after this point
        // returns early.
        _disposed = true;
        _pipe?.Dispose();
        _pipe = null;
        base.Release(true);
    }

    private Process? _editorProcess = null;
    private Guid _pipeId;
    private NamedPipeServerStream _pipe;
    private bool _disposed;

    /// <summary>
    /// `GeneratePipeCommandText` must run first, because it creates the pipe id used in the pipe
    /// name.
    /// </summary>
    private void EditorShowDrawingCommandsStart()
    {
        string pipeCommandText = GeneratePipeCommandText();
        // The server exists before the editor starts: one instance, inbound only, message mode and
        // asynchronous.
        NamedPipeServerStream namedPipeServerStream = new NamedPipeServerStream(
            SolteNex.Language.KeyLabel.Label.MainWindowShowPdfFile + this._pipeId.ToString(),
            PipeDirection.In, 1, PipeTransmissionMode.Message, PipeOptions.Asynchronous);

        if (!StartEditorProcess(pipeCommandText))
        {
            CloseTool();
            return;
        }

        StartPipeConnection(namedPipeServerStream);
    }

    private bool StartEditorProcess(string _editorCommand)
    {
        _editorProcess = StartProcess(_editorCommand);
        if (_editorProcess == null)
        {
            return false;
        }
        _editorProcess.EnableRaisingEvents = true;
        _editorProcess.Exited += PluginWeb_ProcessExit;
        return true;
    }

    /// <summary>
    /// Resolves the editor executable from the panel's environment and launches it through the
    /// shell. A `Win32Exception` is logged, shows a help dialog and gives null.
    /// </summary>
    private Process? StartProcess(string _editorCommand)
    {
        Process? process = null;
        EnvironmentLauncher.EnvironmentTarget editorInfo = EnvironmentLauncher.MapEnvironment(GetSession().GetPanel().GetEnvironment());
        ProcessStartInfo processStartInfo = new ProcessStartInfo(EnvironmentLauncher.GetEnvironmentDescription(editorInfo), _editorCommand) { UseShellExecute = true };
        try
        {
            Process? process1 = Process.Start(processStartInfo);
            process = process1;
        }
        catch (Win32Exception ex)
        {
            FileLogger.Debug(SolteNex.Language.KeyLabel.PluginLog.ErrorCommands_FailedToStartEditor, ex);
            EnvironmentLauncher.ShowHelpDialog(editorInfo);
            process = null;
        }
        return process;
    }

    private void StartPipeConnection(NamedPipeServerStream namedPipeServerStream)
    {
        _pipe = namedPipeServerStream;
        // The stream travels as the async state, so the callback can finish and re-arm the wait on
        // the same stream.
        namedPipeServerStream.BeginWaitForConnection(PipeServerConnection, namedPipeServerStream);
    }

    /// <summary>
    /// Finishes the connection, reads one line, disconnects and waits for the next client before
    /// handling the line. The pipe keeps listening even when this message is dropped.
    /// </summary>
    private void PipeServerConnection(IAsyncResult pdfEditorAsyncResult)
    {
        if (!(pdfEditorAsyncResult.AsyncState is NamedPipeServerStream previousNamedPipeServerStream)
            || this._disposed)
        {
            return;
        }

        previousNamedPipeServerStream.EndWaitForConnection(pdfEditorAsyncResult);
        StreamReader streamReader = new StreamReader(previousNamedPipeServerStream);
        string messageString = streamReader.ReadLine();
        previousNamedPipeServerStream.Disconnect();
        previousNamedPipeServerStream.BeginWaitForConnection(new AsyncCallback(this.PipeServerConnection), previousNamedPipeServerStream);
        if (messageString == null)
        {
            return;
        }

        // A zero timeout makes this a probe: while `ProcessMessage` holds the lock, the message is
        // dropped rather than queued.
        if (!Monitor.TryEnter(_sendProgressLocker, 0))
        {
            return;
        }

        // Released at once, because `ProcessMessage` takes the lock itself when the posted work
        // runs.
        Monitor.Exit(_sendProgressLocker);

        ThreadHelper.Post(state =>
            ProcessMessage(messageString), null);
    }

    private String GeneratePipeCommandText()
    {
        // The id is made once per instance, so relaunches reuse the same pipe name.
        if (_pipeId == Guid.Empty)
        {
            _pipeId = Guid.NewGuid();
        }

        BimSoftware reportInformation = GetSessionToken();
        string jsonFile = reportInformation.ToString();
        string apiCommand = SolteNex.Language.KeyLabel.Label.ApiCommand;
        int pid = Process.GetCurrentProcess().Id;

        // The session token text, the API command label and this process's id, concatenated with
        // no separator.
        String json = jsonFile + apiCommand + pid.ToString();
        Identifier2? selectedId = GetItemState().Key;
        string uniqueSelectedNativGuids = selectedId.ToString();
        // The template's {0} receives the selected item id ("" when it is null), {1} receives the
        // json string and {2} the pipe id. A trailing space is appended to the template before
        // formatting.
        string reportCommand =
            String.Format(GetSession().GetPanel().GetApiUrlTemplate() + " ",
                uniqueSelectedNativGuids, json, _pipeId);

        FileLogger.Info(SolteNex.Language.KeyLabel.SharedErrorLog.PluginError_Unknown_ShowRevitPlugin_StartingTaskEditorCommand + reportCommand, null);

        return reportCommand;
    }

    protected void ProcessMessage(string messageString)
    {
        lock (_sendProgressLocker)
        {
            // Malformed JSON or a missing action field counts as no match. Only a matching action is
            // forwarded and the window raised, and anything else shows the info dialog.
            JObject message;
            try
            {
                message = JObject.Parse(messageString);
            }
            catch (JsonReaderException)
            {
                EnvironmentLauncher.ShowInfoDialog();
                return;
            }
            // `as JValue` makes an object or array in the action field count as no match.
            if ((message[SolteNex.Language.KeyLabel.SharedErrorLog.PluginError_Unknown_EditorBridge_Action] as JValue)?.Value<string>() == SolteNex.Language.KeyLabel.Label.MainLabelError)
            {
                // The handler receives the raw line, not the parsed object.
                CreateMessageHandler().SetValue(messageString);
                BringToForeground();
            }
            else
            {
                EnvironmentLauncher.ShowInfoDialog();
            }
        }
    }

    protected void BringToForeground()
    {
        SetForegroundWindow(Process.GetCurrentProcess().MainWindowHandle);
    }

    /// <summary>
    /// Relaunches only if an editor was started earlier. The new process is not stored, so
    /// `_editorProcess` and its `Exited` handler still refer to the first one.
    /// </summary>
    private void RePaintWebView()
    {
        if (_editorProcess == null)
        {
            return;
        }
        string pipeCommandText = GeneratePipeCommandText();
        StartProcess(pipeCommandText);
    }

    /// <summary>
    /// Closes the tool whenever the first editor process exits.
    /// </summary>
    private void PluginWeb_ProcessExit(object sender, EventArgs e)
    {
        CloseTool();
    }

    /// <summary>
    /// Each navigation checks the module again, relaunching the editor when it is present and
    /// closing the tool otherwise.
    /// </summary>
    protected override void OnNavigating(ActivationArgs args)
    {
        base.OnNavigating(args);
        if (StoreProvider.HasModule(PluginFeature.ModelValidation, true))
        {
            RePaintWebView();
        }
        else
        {
            CloseTool();
        }
    }

    /// <summary>
    /// Empty: session end, initialization and messages have no effect in this host.
    /// </summary>
    protected override void OnSessionEnding()
    {
    }

    protected sealed override void OnInitialized()
    {
    }

    protected override void OnMessage(string bodyLabel, MessageNotifier.MessageKind error, int index)
    {
    }
}
