/*
 * Supplies the ShareCommitterBase hooks for uploading a document. GetCollabTarget creates the
 * gateway and the dialog window, and DisplayDialog stops with a message when the plugin is
 * outdated. OnSaveAccessToken configures and shows the window's web view on the UI thread, and
 * OnBeforeClose closes it there. The window field is shared by these hooks and is nulled once the
 * window closes. The document id, revision, title and upload state all come from the settings
 * source.
 */
using System;
using System.ComponentModel;
using MessageBoxCommands = TalbeZa.Core.SharedCommands.MessageBoxCommands;

internal sealed class UploadDialogHost : ShareCommitterBase
{
    private DialogWindow _window;

    private readonly Func<ISettingsSource, IDocumentView, IDataGateway> _gatewayFactory;
    private readonly ISettingsSource _settingsSource;

    public UploadDialogHost(
        ISettingsSource settingsSource,
        Func<ISettingsSource, IDocumentView, IDataGateway> gatewayFactory)
    {
        _gatewayFactory = gatewayFactory;
        _settingsSource = settingsSource;
    }

    protected override IClientSession GetCollabTarget()
    {
        // Service is set from the current session before the window is created, and a new gateway
        // is built on every call.
        Service = _gatewayFactory(_settingsSource, GetSession());
        var handle = GetFactory().GetOwnerHandle();
        _window = new DialogWindow(handle);
        _window.Closing += OnWindowClosing;
        return _window;
    }

    private void OnWindowClosing(object sender, CancelEventArgs e)
    {
        if (_window != null)
        {
            // The handler detaches itself on the first Closing, so later Closing events from the
            // same window do not call Close2 again.
            _window.Closing -= OnWindowClosing;
        }

        Close2();
    }

    protected override bool DisplayDialog()
    {
        if (!base.DisplayDialog()) return false;

        // When the plugin is outdated, a message is shown and false is returned, which stops the
        // dialog. Both button callbacks are empty.
        if (!GetPluginSettings().IsPluginUpToDate())
        {
            var closeButton = new MessageBoxCommands.MessageBoxButton2
            {
                Color = MessageBoxCommands.ButtonType.Neutral,
                Text = MessageFactory.Current2.GetCancelText(),
                Callback = () => { },
            };

            DialogServiceProxy.ShowMessage(
                ResourceStringLoader.LookupString(1372469011),
                ResourceStringLoader.LookupString(1372469002),
                MessageBoxCommands.MessageBoxButtons.OKCancel,
                () => { },
                new MessageBoxCommands.MessageBoxButton2[] { closeButton });

            return false;
        }

        return true;
    }

    protected override void OnSaveAccessToken()
    {
        long? savedTimestamp = GetProjectContext()?.Id;
        // A missing project id throws before any UI work is queued.
        if (!savedTimestamp.HasValue) throw new ArgumentNullException(ResourceStringLoader.LookupString(1372467992));

        UiDispatcher.Invoke(() =>
        {
            // CloseWebView may already have nulled the window by the time this delegate runs, and
            // in that case it does nothing.
            if (_window == null) return;

            var title = GetTitle() + ResourceStringLoader.LookupString(1372529356);
            _window.ConfigureWebView(title, ResourceStringLoader.LookupString(1372469044), savedTimestamp.Value.ToString());
            GetFactory().ShowWindow(_window);
        }, null);
    }

    protected override void OnBeforeClose()
    {
        UiDispatcher.Invoke(CloseWebView, null);
    }

    protected override string GetItemId() => _settingsSource.GetProjectUniqueId();
    protected override string GetRevisionId() => _settingsSource.GetDocumentVersion();
    protected override string GetName() => _settingsSource.GetDocumentTitle();

    protected override UploadState GetStatus()
    {
        // The checks run in order, so a document never saved to a path reports NotSaved even when
        // it also has changes.
        if (!_settingsSource.HasSavedPath()) return UploadState.NotSaved;
        if (_settingsSource.IsDocumentModified()) return UploadState.UnsavedChanges;
        return UploadState.ReadyForUpload;
    }

    private void CloseWebView()
    {
        _window?.Close();
        _window = null;
    }
}
