/*
 * Base class for plugins tied to a document view. A private generic factory builds a subclass by
 * reflection, then InitializeInternal subscribes three view events, sets up a client session from
 * the subclass's CommandBinding and runs the ready hooks; initialization can succeed only once per
 * instance. When the view raises its document-changed event, OnBeforeClose runs, then Close2
 * (OnClosing, handler removal, OnRelease, Dispose), then OnAfterClose. Feature flags are kept
 * together as one bit set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Calbedex.Plugins.Core.RPC.Commands;
using TalbeZa.Core.SharedCommands;

public abstract class PluginBase : IDisposable
{
    /// <summary>
    /// Set only after every InitializeInternal step has finished; once set, another
    /// InitializeInternal call throws.
    /// </summary>
    private bool isInitted;
    private bool isDisposed;
    /// <summary>
    /// The document view whose events drive the plugin; DisposeCore sets it to null.
    /// </summary>
    private IDocumentView session;
    /// <summary>
    /// The client session set up from GetConfig; GetHandle reads its window handle.
    /// </summary>
    private IClientSession view;
    private IClientSessionManager factory;
    /// <summary>
    /// Bit set of PluginFlags, changed only through AddFlag and RemoveFlag.
    /// </summary>
    private PluginFlags flags;

    #region Hooks to override
    protected abstract CommandBinding GetConfig();
    protected abstract void CreateAppWindow();
    protected abstract void OnBeforeClose();
    protected abstract void OnNotification(string message, MessageNotifier.NotificationLevel level, int code);
    protected abstract void ModeInitCompleted();
    #endregion

    protected IClientSession GetView()
    {
        return view;
    }

    private void SetView(IClientSession clientSession)
    {
        view = clientSession;
    }

    public IClientSessionManager GetFactory()
    {
        return factory;
    }

    private void SetFactory(IClientSessionManager sessionManager)
    {
        factory = sessionManager;
    }

    private PluginFlags GetFlags()
    {
        return flags;
    }

    private void SetFlags(PluginFlags value)
    {
        flags = value;
    }

    /// <summary>
    /// Returns null if the view is null or fails its check, or if no constructor fits
    /// constructorArgs; in that last case it logs the argument type names and every constructor the
    /// type has, with parameter type names. On success it initializes the instance and then calls
    /// OnInitialized.
    /// </summary>
    private static T CreatePlugin<T>(IClientSessionManager sessionManager, IDocumentView documentView, object[] constructorArgs) where T : PluginBase
    {
        T result;
        if (documentView == null)
        {
            return default(T);
        }

        if (!documentView.__nb58a3e2a532ee6c7af3548ea())
        {
            return default(T);
        }

        // Includes non-public constructors, so a subclass constructor can be private or internal
        // and still be found.
        BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        try
        {
            result = (T)Activator.CreateInstance(typeof(T), bindingFlags, null, constructorArgs, null);
        }
        catch (MissingMethodException e)
        {
            Logger.LogError(string.Format(ResourceStringLoader.LookupString(1372548768), typeof(T), e.Message), e);
            Logger.LogError(ResourceStringLoader.LookupString(1372548693) + string.Join(ResourceStringLoader.LookupString(1372523730), constructorArgs.Select(x => x.GetType().Name)), null);
            Logger.LogError(string.Format(ResourceStringLoader.LookupString(1372548668), typeof(T)), null);

            foreach (ConstructorInfo info in typeof(T).GetConstructors(bindingFlags))
            {
                Logger.LogError(string.Format(ResourceStringLoader.LookupString(1372548614), info), null);
                Logger.LogError(ResourceStringLoader.LookupString(1372545535) + string.Join(ResourceStringLoader.LookupString(1372523730), info.GetParameters().Select(x => x.ParameterType.Name)), null);
            }

            return default(T);
        }

        // Initialization runs after construction, so the hooks called during it see a fully
        // constructed subclass.
        result.InitializeInternal(sessionManager, documentView);
        result.OnInitialized();
        return result;
    }

    /// <summary>
    /// Runs the subclass closing hook before detaching handlers and disposing; HandleClosed also
    /// calls this.
    /// </summary>
    public void Close2()
    {
        OnClosing();
        ReleaseResources();
    }

    private void InitializeInternal(IClientSessionManager sessionManager, IDocumentView documentView)
    {
        if (isInitted)
        {
            throw new InvalidOperationException(ResourceStringLoader.LookupString(1372545516));
        }

        if (documentView == null)
        {
            throw new ArgumentException(ResourceStringLoader.LookupString(1372545456));
        }

        SetFactory(sessionManager);
        this.session = documentView;
        // Each delegate wraps an instance method of this object, and delegates with the same
        // target and method compare equal, so the removals in ReleaseResources detach exactly
        // these.
        this.session.AddOperationHandler(new EventHandler<OperationEventArgs>(HandleSessionEvent));
        this.session.AddDocumentChangedHandler(new EventHandler<EventArgs>(HandleClosed));
        this.session.AddEnvironmentChangedHandler(new EventHandler<EnvironmentEventArgs>(HandleEnvironmentChanged));

        CommandBinding binding = GetConfig();
        // A ready client session (hxa) takes precedence: the hxc commands are sent to it with a
        // fixed URI and it becomes the view. Otherwise the hxb options get hxc appended to their
        // commands and the factory creates the view from them. If both are null, no view is set.
        if (binding.hxa != null)
        {
            Uri uri = new Uri(ResourceStringLoader.LookupString(1372545360));
            GetFactory().SendCommands<CommandModule>(binding.hxa, binding.hxc, uri);
            SetView(binding.hxa);
        }
        else if (binding.hxb != null)
        {
            if (binding.hxb.GetCommands() == null)
            {
                // Gives the options a non-null list before hxc is concatenated onto it.
                binding.hxb.SetCommands(new List<CommandModule>());
            }

            if (binding.hxc != null && binding.hxc.Count > 0)
            {
                // Concat builds a new list, so the hxc list itself is left unchanged.
                binding.hxb.SetCommands(binding.hxb.GetCommands().Concat(binding.hxc).ToList());
            }

            SetView(GetFactory().SendCommands<WebViewOptions>(binding.hxb));
        }

        // OnSessionReady runs before ModeInitCompleted, and both run before isInitted is set, so
        // IsInitialized returns false inside them.
        OnSessionReady();
        ModeInitCompleted();

        isInitted = true;
    }

    public bool IsInitialized()
    {
        return isInitted;
    }

    protected virtual void OnInitialized()
    {
    }

    /// <summary>
    /// Detaches the handlers, then calls OnRelease, then Dispose; afterwards the session is null
    /// and HasValidSession takes its error path.
    /// </summary>
    private void ReleaseResources()
    {
        if (session != null)
        {
            session.RemoveOperationHandler(new EventHandler<OperationEventArgs>(HandleSessionEvent));
            session.RemoveDocumentChangedHandler(new EventHandler<EventArgs>(HandleClosed));
            session.RemoveEnvironmentChangedHandler(new EventHandler<EnvironmentEventArgs>(HandleEnvironmentChanged));
        }

        OnRelease();
        Dispose();
    }

    protected virtual void OnClosing()
    {
    }

    public IDocumentView GetSession()
    {
        return session;
    }

    protected virtual void OnSessionReady()
    {
    }

    protected virtual void OnRelease()
    {
    }

    private void HandleSessionEvent(object sender, OperationEventArgs e)
    {
        OnSessionEvent(e);
    }

    protected virtual void OnSessionEvent(OperationEventArgs e)
    {
    }

    private void HandleEnvironmentChanged(object sender, EventArgs e)
    {
        OnEnvironmentChanged();
    }

    protected virtual void OnEnvironmentChanged()
    {
    }

    /// <summary>
    /// Raised by the document-changed event, this tears the plugin down, with OnBeforeClose before
    /// the teardown and OnAfterClose after it.
    /// </summary>
    private void HandleClosed(object sender, EventArgs e)
    {
        OnBeforeClose();
        Close2();
        OnAfterClose();
    }

    protected virtual void OnAfterClose()
    {
    }

    /// <summary>
    /// With no session it logs, shows an OK dialog and returns false; otherwise the result is
    /// whether VersionCheck accepts the value read from the environment settings.
    /// </summary>
    public bool HasValidSession()
    {
        if (session == null)
        {
            Logger.LogError(ResourceStringLoader.LookupString(1372545350), null);
            DialogServiceProxy.ShowResultDialog(MessageFactory.tir.ToLocalizedText(), MessageFactory.tiq.ToLocalizedText(), DialogButtons.OK, MessageBoxIcon.Asterisk);
            return false;
        }

        return VersionCheck.IsSupported(session.GetEnvironmentSettings().kfd());
    }

    /// <summary>
    /// Creates the app window only when CanStart allows it; the base version always allows it.
    /// </summary>
    public void Start()
    {
        if (CanStart())
        {
            CreateAppWindow();
        }
    }

    public AccessItem GetProjectContext()
    {
        return session.__nc6b5e8cddcd10c89382c9d72().jin();
    }

    /// <summary>
    /// Example: with flags A, AddFlag(B) gives A|B, and RemoveFlag(A) then leaves B; HasFlag is
    /// true only when every bit of its argument is set.
    /// </summary>
    protected void AddFlag(PluginFlags flag)
    {
        SetFlags(GetFlags() | flag);
    }

    protected void RemoveFlag(PluginFlags flag)
    {
        SetFlags(GetFlags() & ~flag);
    }

    public bool HasFlag(PluginFlags flag)
    {
        return GetFlags().HasFlag(flag);
    }

    public virtual string GetTitle()
    {
        return session.GetEnvironmentSettings().kfw();
    }

    protected virtual bool CanStart()
    {
        return true;
    }

    /// <summary>
    /// Appends two shared command modules to the caller's list; an override that calls base keeps
    /// them.
    /// </summary>
    public virtual void AddCommands(ref List<CommandModule> commands)
    {
        WebViewSharedCommands sharedCommands = new WebViewSharedCommands() { WebViewSharedCommandsBehaviour = new WebProgressService() };
        commands.Add(sharedCommands);
        commands.Add(new SessionCommands());
    }

    /// <summary>
    /// IntPtr.Zero when no view was set, for example when GetConfig supplied neither hxa nor hxb.
    /// </summary>
    public IntPtr GetHandle()
    {
        IClientSession x = GetView();
        if (x == null)
        {
            return IntPtr.Zero;
        }

        return x.GetHandle();
    }

    #region IDisposable

    /// <summary>
    /// A second call returns early. This clears only the session reference, since ReleaseResources
    /// detaches the event handlers before calling Dispose.
    /// </summary>
    protected virtual void DisposeCore(bool disposing)
    {
        if (isDisposed)
        {
            return;
        }

        session = null;
        isDisposed = true;
    }

    public void Dispose()
    {
        DisposeCore(true);
        GC.SuppressFinalize(this);
    }
    #endregion
}
