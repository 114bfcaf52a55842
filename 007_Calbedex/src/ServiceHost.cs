using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using App.WebView;

/// <summary>
/// Tracks the client sessions so that they can be shown, switched and closed from one place.
/// </summary>
[ComVisible(false)]
public sealed class ServiceHost : IClientSessionManager, IDisposable
{
    /// <summary>
    /// Set once by DisposeCore; after that RemoveSession does nothing.
    /// </summary>
    private bool m_disposed;

    /// <summary>
    /// Guards Detach against re-entry while Attach runs; it is not thread-safe.
    /// </summary>
    private bool m_switchingPlugins;

    private readonly IntPtr m_mainApplicationWindowHandle;

    /// <summary>
    /// Front of the deque is the session in front; Attach pushes, RemoveSession takes it out.
    /// </summary>
    private readonly Deque<IClientSession> m_activePluginState =
        new Deque<IClientSession>();

    /// <summary>
    /// Every registered session by session id; ids are unique because SendCommands skips ids
    /// already present.
    /// </summary>
    private readonly Dictionary<string, IClientSession> m_allPlugins =
        new Dictionary<string, IClientSession>();

    /// <summary>
    /// Constructor
    /// </summary>
    public ServiceHost()
    {
        m_mainApplicationWindowHandle = IntPtr.Zero;
    }

    /// <summary>
    /// Constructor taking the handle of the main application window
    /// </summary>
    public ServiceHost(IntPtr applicationWindowHandle)
    {
        m_mainApplicationWindowHandle = applicationWindowHandle;
    }

    /// <summary>
    /// Adds a session to the dictionary under its session id and sends it the given commands
    /// </summary>
    public void SendCommands<CommandType>(
        IClientSession xpluginState,
        List<CommandType> xcommands,
        Uri xhelpUri)
        where CommandType : CommandModule
    {
        if (xpluginState == null)
        {
            Logger.LogDebug(ResourceStringLoader.LookupString(1372569161), null);
            return;
        }

        string xid = xpluginState.GetSessionId();

        // Tries to drop a stale session with the same id first, but a session whose window may not
        // close stays in the dictionary.
        RemoveSession(xid);

        ConnectionOptions xpluginEnvironment = new ConnectionOptions
        {
            OnError = Logger.GetErrorHandler(),
            IsRetry = CadSessionState.IsValidated,
            Endpoint = xhelpUri
        };

        // If the old session could not be removed above, the new one is neither connected nor
        // registered.
        if (m_allPlugins.ContainsKey(xid))
        {
            Logger.LogInfo(ResourceStringLoader.LookupString(1372569130) + xid, null);
            return;
        }

        // Connect and the commands run on the UI thread; commands are sent in list order after
        // Connect.
        System.Action xsubscribeToEvents = () =>
        {
            xpluginState.Connect(
                CadSessionState.GetProgramInfo(),
                CadSessionState.GetPluginVersionText(),
                xpluginEnvironment);

            if (xcommands == null) { return; }

            foreach (CommandType xcommand in xcommands)
            {
                xpluginState.SendCommand<CommandModule>(xcommand);
            }
        };

        UiDispatcher.ExecuteInRevit(xsubscribeToEvents, null);

        // The session is added right after the dispatch call returns, which may be before the
        // connect action has run.
        m_allPlugins.Add(xid, xpluginState);
    }

    /// <summary>
    /// Puts the session in front and shows its window
    /// </summary>
    public void Attach(IClientSession xpluginState)
    {
        if (xpluginState == null) { return; }

        // Attaching a session already in the deque moves it to the front.
        m_activePluginState.Remove(xpluginState);
        m_activePluginState.PushFront(xpluginState);

        WebViewWindow xview = xpluginState as WebViewWindow;
        if (xview == null) { return; }

        // An STA thread is taken to be able to show the window directly; any other thread hands
        // off to the UI dispatcher.
        if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
        {
            AppRegistry.GetInstance().ShowWindow(xview, null, null);
            return;
        }

        UiDispatcher.ExecuteInRevit(() =>
        {
            AppRegistry.GetInstance().ShowWindow(xview, null, null);
        }, null);
    }

    /// <summary>
    /// Switches to the session, unless a switch is already running
    /// </summary>
    public void Detach(IClientSession xpluginState)
    {
        // A second Detach during a switch is logged and dropped, not queued.
        if (m_switchingPlugins is true)
        {
            Logger.LogWarning(ResourceStringLoader.LookupString(1372569567), null);
            return;
        }

        m_switchingPlugins = true;
        Attach(xpluginState);
        m_switchingPlugins = false;
    }

    /// <summary>
    /// Looks the session up in the dictionary
    /// Returns null if it's not found
    /// </summary>
    public IClientSession CreateSession(string xid)
    {
        if (m_allPlugins.TryGetValue(xid, out var xval))
        {
            return xval;
        }

        return null;
    }

    /// <summary>
    /// Returns the session in front, or null if there is none
    /// </summary>
    public IClientSession CreateSession()
    {
        // Returns the session in front without removing it.
        if (m_activePluginState == null || m_activePluginState.Count == 0)
        {
            return null;
        }

        return m_activePluginState.PeekFirst();
    }

    /// <summary>
    /// Returns the session in front, else the last one added
    /// </summary>
    public IClientSession GetSession()
    {
        IClientSession xpluginState = CreateSession();
        if (xpluginState != null) { return xpluginState; }

        if (m_allPlugins == null || m_allPlugins.Count == 0) { return null; }

        // Dictionary order is not guaranteed, so the "last added" session is only the last in
        // enumeration order.
        return m_allPlugins.LastOrDefault().Value;
    }

    public void Start()
    {
        // Closing runs on the UI thread because the window belongs to it.
        UiDispatcher.ExecuteInRevit(CloseActiveView, null);
    }

    public void Stop()
    {
        WebViewWindow xview = CreateSession() as WebViewWindow;
        if (xview == null) { return; }

        AppRegistry.GetInstance().HideWindow(xview);
    }

    public void RunClientService<ClientServiceType>(
        IClientSession xpluginState,
        Action<ClientServiceType> xaction)
        where ClientServiceType : Calbedex.Plugins.Core.Shared.Services.BaseClientService, new()
    {
        if (xpluginState == null)
        {
            Logger.LogDebug(ResourceStringLoader.LookupString(1372565989), null);
            return;
        }

        string xid = xpluginState.GetSessionId();
        // Only a session registered under its own id may run the service; an unregistered one is
        // logged and skipped.
        IClientSession xregistered = CreateSession(xid);
        if (xregistered == null)
        {
            Logger.LogDebug(ResourceStringLoader.LookupString(1372565923), null);
            return;
        }

        xregistered.RunClientService<ClientServiceType>(xaction);
    }

    /// <summary>
    /// Removes the session from the dictionary and disposes it, if its window may be closed
    /// </summary>
    public void RemoveSession(string id)
    {
        if (m_disposed is true) { return; }

        IClientSession xvalue = CreateSession(id);
        if (xvalue == null) { return; }

        WebViewWindow xview = xvalue as WebViewWindow;
        // A window that refuses to close keeps its session registered and attached.
        if (xview != null && xview.IsCloseAllowed() is false) { return; }

        // A session that was never attached is only logged, then disposed and removed as well.
        if (!m_activePluginState.Remove(xvalue))
        {
            Logger.LogDebug(ResourceStringLoader.LookupString(1372565877), null);
        }

        xvalue.Dispose();
        m_allPlugins.Remove(id);
    }

    public bool IsAttached(IClientSession xpluginState)
    {
        if (xpluginState == null) { return false; }

        // Non-short-circuit &, so IsConnected is called even when the session is not attached.
        return xpluginState.IsConnected() & m_activePluginState.Contains(xpluginState);
    }

    /// <summary>
    /// Clears all the sessions and disposes them
    /// </summary>
    private void ClearNonPlugins()
    {
        m_activePluginState.Clear();

        // Disposes each registered session once; sessions that are only in the deque are cleared
        // without disposal.
        foreach (IClientSession xpluginState in m_allPlugins.Values.OfType<IClientSession>())
        {
            xpluginState.Dispose();
        }

        m_allPlugins.Clear();
    }

    protected void DisposeCore(bool xdisposing)
    {
        if (m_disposed is true) { return; }

        if (xdisposing is true)
        {
            ClearNonPlugins();
            m_activePluginState.Clear();
            m_allPlugins.Clear();
        }

        m_disposed = true;
    }

    /// <summary>
    /// IDisposable interface implementation
    /// </summary>
    public void Dispose()
    {
        DisposeCore(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Returns the handle of the main application window
    /// </summary>
    public IntPtr GetWindowHandle()
    {
        return m_mainApplicationWindowHandle;
    }

    /// <summary>
    /// Allows the window of the session in front to close and closes it
    /// </summary>
    private void CloseActiveView()
    {
        WebViewWindow xview = CreateSession() as WebViewWindow;
        if (xview == null) { return; }

        // Invoke blocks until the window has closed on its own dispatcher; MarkAllowClose must
        // come first so Close is not refused.
        xview.Dispatcher.Invoke(new Action(() =>
        {
            xview.MarkAllowClose();
            xview.Close();
        }));
    }
}
