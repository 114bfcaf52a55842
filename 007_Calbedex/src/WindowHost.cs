/*
 * Hosts a ProjectWindow for a collaboration session. GetCollabTarget creates the data gateway and
 * the window and hooks the window's Closing event. ShowModal needs a project id and then
 * initializes and shows the window on the UI dispatcher. Closing or OnBeforeClose tears it down,
 * and after that a null _window makes later UI calls do nothing.
 */
#pragma warning disable CS1591

using System;
using System.ComponentModel;

public sealed class WindowHost : LinkedFileProvider
{
    private ProjectWindow _window;

    private readonly Func<ISettingsSource, IDocumentView, IDataGateway> _gatewayFactory;

    private readonly ISettingsSource _settingsSource;

    public WindowHost(ISettingsSource settingsSource, Func<ISettingsSource, IDocumentView, IDataGateway> gatewayFactory)
    {
        _settingsSource = settingsSource;
        _gatewayFactory = gatewayFactory;
    }

    protected override IClientSession GetCollabTarget()
    {
        // The inherited apiClient is rebuilt from the stored settings and the current session each
        // time a target is requested.
        apiClient = _gatewayFactory.Invoke(_settingsSource, GetSession());

        var handle = GetFactory().GetMainWindowHandle();

        _window = new ProjectWindow(handle);

        _window.Closing += Window_Closing;

        return _window;
    }

    /// <summary>
    /// The handler unsubscribes itself before calling Close2, so the same window cannot trigger it
    /// a second time.
    /// </summary>
    private void Window_Closing(object sender, CancelEventArgs e)
    {
        if (_window != null)
        {
            _window.Closing -= Window_Closing;
        }

        Close2();
    }

    protected override void ShowModal()
    {
        AccessItem accessItem = GetProjectContext();
        long? projectId = accessItem?.ProjectId;

        // Throws when there is no project context or the context has no ProjectId, before any UI
        // work is queued.
        if (!projectId.HasValue)
        {
            throw new ArgumentNullException(ResourceStringLoader.LookupString(1372468796));
        }

        // Window setup runs on the UI dispatcher. If the window was already disposed, the null
        // check turns the action into a no-op.
        UiDispatcher.Invoke(new Action(() =>
        {
            if (_window != null)
            {
                string title = GetTitle() + ResourceStringLoader.LookupString(1372529356);
                _window.Initialize(title, ResourceStringLoader.LookupString(1372468828), projectId.Value.ToString());
                GetFactory().ShowWindow(_window);
            }
        }), null);
    }

    protected override void OnBeforeClose()
    {
        UiDispatcher.Invoke(new Action(DisposeWindow), null);
    }

    /// <summary>
    /// Clearing _window after Close means later ShowModal or Closing calls skip the window.
    /// </summary>
    private void DisposeWindow()
    {
        _window?.Close();
        _window = null;
    }
}
