/*
 * Hosts a tool window for a session. CreateSessionState builds the client from the injected
 * factory and wraps the host's owner handle in a HostWindow2. OpenWindow then navigates that
 * window through ThreadHelper.Send and registers it. Ending the session closes the window and
 * clears it, and the window's Closing event detaches its handler and closes the tool.
 */
using System;
using System.ComponentModel;

public sealed class WindowPresenter : CollabHost
{
    private HostWindow2 revitWindow;
    private readonly Func<IPathResolver, IViewHost, IProjectDataService> createWindow;
    private readonly IPathResolver _connectionSorter;
    public WindowPresenter(IPathResolver connectionSorter, Func<IPathResolver, IViewHost, IProjectDataService> createWindow)
    {
        _connectionSorter = connectionSorter;
        this.createWindow = createWindow;
    }
    protected override IPluginContext CreateSessionState()
    {
        this.Client = createWindow.Invoke(_connectionSorter, GetSession());
        IntPtr mainWindowHandle = GetCommandRegistry().GetOwnerHandle();
        this.revitWindow = new HostWindow2(mainWindowHandle);
        this.revitWindow.Closing += new CancelEventHandler(RevitWindow_Closing);
        return revitWindow;
    }
    private void RevitWindow_Closing(object e, CancelEventArgs o)
    {
        if (revitWindow != null)
            revitWindow.Closing -= new CancelEventHandler(RevitWindow_Closing);
        CloseTool();
    }
    protected override void OpenWindow()
    {
        long? fileSize = GetItemState()?.FileSize;
        // A missing item state or file size throws before any navigation is queued. If
        // CreateSessionState has not created the window yet, the queued action does nothing.
        if (!fileSize.HasValue)
            throw new ArgumentNullException("");
        ThreadHelper.Send(new Action(() =>
        {
            if (revitWindow != null)
            {
                string target = GetSessionId() + "";
                revitWindow.NavigateWithPath(target, "", fileSize.Value.ToString());
                GetCommandRegistry().RegisterContext(revitWindow);
            }
        }), null);
    }
    protected override void OnSessionEnding()
    {
        ThreadHelper.Send(new Action(() =>
        {
            revitWindow?.Close();
            // Clearing the field means a later OpenWindow skips navigation and registration.
            revitWindow = null;
        }), null);
    }
}
