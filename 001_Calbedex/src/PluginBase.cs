using System;
using System.Collections.Generic;
using System.Linq;
using TalbeZa.Core.SharedCommands;

/// <summary>
/// Base class for Revit plugins
/// <para />
/// Implements all the boiler plate code needed for creating a RevitPlugin
/// </summary>
internal abstract class PluginBase : IDisposable
{
    private bool _IsInitialized;

    /// <summary>
    /// Is application already disposed (prevents dispose from being called multiple
    /// times)
    /// </summary>
    private bool _IsDisposed;

    /// <summary>
    /// Session manager the plugin runs in
    /// </summary>
    private SessionManager m_BrowserInstance;

    /// <summary>
    /// Server session registered for the plugin
    /// </summary>
    private IServerSession m_Controller;

    private ISessionManager m_Context;

    /// <summary>
    /// Implement this to supply the payload the plugin is registered with
    /// </summary>
    protected abstract CommitPayload GetSessionInstance();

    protected abstract void ExecuteCore();

    protected abstract void OnPrepare();

    protected abstract void ProcessRequest(string message, Notifier.NotificationKind kind, int code);

    protected abstract void OnInitialized();

    /// <summary>
    /// Gets the session manager
    /// </summary>
    protected SessionManager GetHost() => m_BrowserInstance;

    private void SetBrowserInstance(SessionManager a)
    {
        m_BrowserInstance = a;
    }

    /// <summary>
    /// Gets the registered server session
    /// </summary>
    protected IServerSession GetConfig() => m_Controller;

    private void SetController(IServerSession a)
    {
        m_Controller = a;
    }

    public ISessionManager GetContext() => m_Context;

    private void SetContext(ISessionManager a)
    {
        m_Context = a;
    }

    /// <summary>
    /// Creates an instance of the provided type and configures it to run
    /// inside the given session context.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="context"></param>
    /// <param name="BrowserInstanceOptions">Constructor arguments for the created instance</param>
    /// <returns></returns>
    public static T CreateFor<T>(ISessionManager context, object[] BrowserInstanceOptions)
        where T : PluginBase
    {
        // Returns null rather than throwing when no session can be opened or it lacks
        // authentication, so callers must check the result before use.
        SessionManager sessionManager = SessionManager.OpenSession(context, typeof(T));
        if (sessionManager == null)
        {
            return null;
        }
        if (!sessionManager.HasAuthentication())
        {
            return null;
        }
        // NonPublic is included so plugins may hide their constructors; the same flags are reused
        // below to list candidate constructors when none matches.
        System.Reflection.BindingFlags CosntructorFlags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
        // Get the object before we call 'initialize' method since (if plugin is not
        // valid) initialize should throw an error and no other method should be called
        // after initialize failed
        T application;
        try
        {
            // Constructor arguments are matched by runtime type, so a null entry or an argument of
            // the wrong type leads to MissingMethodException rather than a partially built plugin.
            application = (T)Activator.CreateInstance(typeof(T), CosntructorFlags, null, BrowserInstanceOptions, null);
        }
        catch (MissingMethodException Ex)
        {
            Logger.LogError(string.Format(StringResolver.Resolve(539609654), typeof(T), Ex.Message), Ex);
            // Logs the supplied argument types next to each available constructor signature so the
            // mismatch can be read from the log.
            Logger.LogError(StringResolver.Resolve(539609699) + string.Join(StringResolver.Resolve(539609530), BrowserInstanceOptions.Select(o => o.GetType().Name)), null);
            Logger.LogError(string.Format(StringResolver.Resolve(539609521), typeof(T)), null);
            foreach (var constructor in typeof(T).GetConstructors(CosntructorFlags))
            {
                Logger.LogError(string.Format(StringResolver.Resolve(539609483), constructor), null);
                Logger.LogError(StringResolver.Resolve(539609588) + string.Join(StringResolver.Resolve(539609530), constructor.GetParameters().Select(dgn => dgn.ParameterType.Name)), null);
            }

            return null;
        }

        // Initialize must run before the subclass hook, because the hook may rely on the session,
        // context and controller being set.
        application.Initialize(context, sessionManager);
        application.Initialize_SubClass_Hook();
        return application;
    }

    /// <summary>
    /// Closes the plugin
    /// </summary>
    public void Close()
    {
        OnClosing();
        Deinitialize();
    }

    /// <summary>
    /// Initializes the plugin within the given session
    /// </summary>
    /// <param name="context">Session context</param>
    /// <param name="sessionManager">Session manager opened for the plugin</param>
    private void Initialize(ISessionManager context, SessionManager sessionManager)
    {
        // A plugin may be initialized only once; a second call would register the event handlers
        // twice.
        if (_IsInitialized)
        {
            throw new InvalidOperationException(StringResolver.Resolve(539609569));
        }

        if (sessionManager == null)
        {
            throw new ArgumentException(StringResolver.Resolve(539609405));
        }

        SetContext(context);
        SetBrowserInstance(sessionManager);
        // These three handlers are removed again in Deinitialize; the add and remove calls must
        // stay in step or handlers will outlive the plugin.
        GetHost().AddProjectChanged(new EventHandler<ExportEventArgs>(Event_ProjectChanged));
        GetHost().AddSessionEnded(new EventHandler<EventArgs>(Event_SessionEnded));
        GetHost().AddSiteChanged(new EventHandler<ContextEventArgs>(Event_SiteChanged));

        // A payload with a project takes precedence over one with a model file; when both are null
        // no controller is set and GetConfig returns null.
        CommitPayload payload = GetSessionInstance();
        if (payload.Project != null)
        {
            Uri address = new Uri(StringResolver.Resolve(539609437));
            GetContext().RegisterCommands<PluginCommands>(payload.Project, payload.Rooms, address);
            SetController(payload.Project);
        }
        else if (payload.ModelFile != null)
        {
            // The item list may start as null, so it is replaced with an empty list before the
            // rooms are appended to it.
            if (payload.ModelFile.GetItems() == null)
            {
                payload.ModelFile.SetItems(new List<PluginCommands>());
            }
            payload.ModelFile.SetItems(payload.ModelFile.GetItems().Concat(payload.Rooms).ToList());
            SetController(GetContext().RegisterCommands<ViewSettings>(payload.ModelFile));
        }

        // OnLoaded and OnInitialized run before the initialized flag is set, so IsInitialized
        // still returns false inside both hooks.
        OnLoaded();
        OnInitialized();

        _IsInitialized = true;
    }

    /// <summary>
    /// Checks if the plugin has been initialized
    /// </summary>
    public bool IsInitialized()
    {
        return _IsInitialized;
    }

    /// <summary>
    /// for overriding purpose; work you want to get in line after initialize so it
    /// runs after all the normal initialize stuff, but before anything else
    /// </summary>
    protected virtual void Initialize_SubClass_Hook()
    {

    }

    /// <summary>
    /// Clean up the plugin
    /// </summary>
    private void Deinitialize()
    {
        // The host is null after Dispose2, so a second Close skips unhooking instead of failing on
        // a null host.
        if (GetHost() != null)
        {
            // A new delegate on the same instance method compares equal to the one that was added,
            // so removal works without keeping the original delegate.
            GetHost().RemoveProjectChanged(new EventHandler<ExportEventArgs>(Event_ProjectChanged));
            GetHost().RemoveSessionEnded(new EventHandler<EventArgs>(Event_SessionEnded));
            GetHost().RemoveSiteChanged(new EventHandler<ContextEventArgs>(Event_SiteChanged));
        }

        Deinitialize_SubClass_Hook();
        // Close always disposes the plugin; after this call GetHost returns null and any accessor
        // that reads the host will throw.
        Dispose();
    }

    /// <summary>
    /// HOOK: For overriding - is called before the plugin closes.
    /// </summary>
    protected virtual void OnClosing()
    {
    }

    protected SessionManager CurrentHost()
    {
        return GetHost();
    }

    /// <summary>
    /// HOOK: For overriding - is called when the registration has finished.
    /// </summary>
    protected virtual void OnLoaded()
    {
    }

    /// <summary>
    /// HOOK: For overriding - is called while the plugin is cleaned up.
    /// </summary>
    protected virtual void Deinitialize_SubClass_Hook()
    {
    }

    /// <summary>
    /// The current project changed
    /// </summary>
    /// <param name="a">Session manager</param>
    /// <param name="b">Event args for the event</param>
    private void Event_ProjectChanged(object a, ExportEventArgs b)
    {
        OnProjectChanged(b);
    }

    /// <summary>
    /// HOOK: For overriding - is called each time the project changes.
    /// </summary>
    protected virtual void OnProjectChanged(ExportEventArgs a)
    {
    }

    /// <summary>
    /// The current site changed
    /// </summary>
    /// <param name="a">Session manager</param>
    /// <param name="b">Event args for the event</param>
    private void Event_SiteChanged(object a, EventArgs b)
    {
        OnSecondaryEventRaised();
    }

    /// <summary>
    /// HOOK: For overriding - is called each time the site changes.
    /// </summary>
    protected virtual void OnSecondaryEventRaised()
    {
    }

    /// <summary>
    /// The session ended; the plugin is closed
    /// </summary>
    /// <param name="a">Session manager</param>
    /// <param name="b">Event args for the event</param>
    private void Event_SessionEnded(object a, EventArgs b)
    {
        // The session has ended, so the plugin closes itself; OnPrepare runs first and
        // OnAfterClose runs once the host has already been released.
        OnPrepare();
        Close();
        OnAfterClose();
    }

    /// <summary>
    /// HOOK: For overriding - is called after the plugin was closed.
    /// </summary>
    protected virtual void OnAfterClose()
    {
    }

    /// <summary>
    /// Returns true if a session is present and the plugin version is valid
    /// </summary>
    public bool IsReady()
    {
        // A missing host is reported to the user as well as logged, and the version check is
        // skipped.
        if (GetHost() == null)
        {
            Logger.LogError(StringResolver.Resolve(539609419), null);
            StoreGateway.QueryValue(Localizer.Translate(StringResolver.Resolve(539609342)), Localizer.Translate(StringResolver.Resolve(539609139)), MessageButtons.OK, MessageIcon.Asterisk);
            return false;
        }
        return ProcessLauncher.ValidateVersion(GetHost().GetSiteContext().GetVersion());
    }

    /// <summary>
    /// Runs the plugin if it may be executed
    /// </summary>
    public void Execute()
    {
        if (CanExecute())
        {
            ExecuteCore();
        }
    }

    public ProjectState GetViewState()
    {
        // These accessors do not check for a null host and throw once the plugin has been closed.
        return GetHost().GetCurrentProject();
    }

    public SessionHost GetUiState()
    {
        return GetHost().GetPluginHost();
    }

    public ConfigChangedEventArgs GetRequestInfo()
    {
        return GetHost().GetSession();
    }

    public string GetCommandName()
    {
        return GetHost().GetSiteContext().Info.Name;
    }

    public ApiSession GetSession()
    {
        return GetHost().GetSiteContext();
    }

    public virtual string GetDescription()
    {
        return GetHost().GetSiteAddress();
    }

    /// <summary>
    /// Returns true if the plugin may be executed
    /// </summary>
    public virtual bool CanExecute()
    {
        return true;
    }

    /// <summary>
    /// Can be used to add service commands
    /// </summary>
    public virtual void RegisterCommands(ref List<PluginCommands> mxHandlers)
    {
        var sharedCommand = new WebViewSharedCommands()
        {
            WebViewSharedCommandsBehaviour = new WebViewBehaviour()
        };

        mxHandlers.Add(sharedCommand);
        mxHandlers.Add(new Calbedex.Plugins.Core.RPC.Commands.SessionCommands());
    }

    /// <summary>
    /// Virtual method to dispose the plugin
    /// </summary>
    protected virtual void Dispose2(bool disposing)
    {
        // Guards against repeated disposal; only the first call clears the host.
        if (_IsDisposed)
        {
            return;
        }

        SetBrowserInstance(null);
        _IsDisposed = true;
    }

    /// <summary>
    /// Implement IDisposable
    /// </summary>
    public void Dispose()
    {
        Dispose2(true);
        GC.SuppressFinalize(this);
    }
}
