#nullable disable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

/// <summary>
/// Tool base class.
/// </summary>
public abstract class WebViewPluginBase : IDisposable
{
  private bool isInitialized;
  private bool isDisposed;
  private IViewHost viewHost;
  private IPluginContext webView;
  private IClientServiceHost commandRegistry;
  private HostOptions options;

  /// <summary>Construct the PluginOptions.</summary>
  protected abstract PluginContext GetConfiguration();

  /// <summary>Method for actually opening the WebWindow</summary>
  protected abstract void OpenWindow();

  /// <summary>Invoked before the tool is closed by the host.</summary>
  protected abstract void OnSessionEnding();

  protected abstract void OnMessage(string text, MessageNotifier.MessageKind kind, int value);

  /// <summary>Called when the tool is finished initializing.</summary>
  protected abstract void OnInitialized();

  /// <summary>Access the Window.</summary>
  protected IPluginContext GetWebView() => webView;

  private void SetWebView(IPluginContext value) => webView = value;

  /// <summary>Access the WebViewBuilder.</summary>
  public IClientServiceHost GetCommandRegistry() => commandRegistry;

  private void SetCommandRegistry(IClientServiceHost value) => commandRegistry = value;

  private HostOptions GetOptions() => options;

  private void SetOptions(HostOptions value) => options = value;

  private static T Create<T>(IClientServiceHost registry, IViewHost host, object[] args) where T : WebViewPluginBase
  {
    // Returns null without constructing anything when the host is missing or cannot be read, so
    // callers must check the result.
    if (host is null || !host.CanRead())
      return default (T);
    System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
    T instance;
    try
    {
      // Non-public constructors are allowed, and the constructor is picked by the runtime types of
      // args; a mismatch lands in the catch below instead of throwing to the caller.
      instance = (T) Activator.CreateInstance(typeof (T), flags, null, args, null);
    }
    catch (MissingMethodException ex)
    {
      FileLogger.Error(string.Format(StringTable.GetString(1874106516), typeof (T), ex.Message), ex);
      // Each argument's runtime type is logged, so a null entry in args would throw here while the
      // failure is being reported.
      FileLogger.Error(StringTable.GetString(1874106433) + string.Join(StringTable.GetString(1874131710), args.Select<object, string>(arg => arg.GetType().Name)), null);
      FileLogger.Error(string.Format(StringTable.GetString(1874106392), typeof (T)), null);
      // Lists every constructor of T with its parameter types so the mismatch against the logged
      // argument types can be read from the log.
      foreach (System.Reflection.ConstructorInfo constructorInfo in typeof (T).GetConstructors(flags))
      {
        FileLogger.Error(string.Format(StringTable.GetString(1874106418), constructorInfo), null);
        FileLogger.Error(StringTable.GetString(1874106331) + string.Join(StringTable.GetString(1874131710), constructorInfo.GetParameters().Select<System.Reflection.ParameterInfo, string>(parameter => parameter.ParameterType.Name)), null);
      }
      return default (T);
    }
    // Initialize runs before OnCreated, so overrides of OnCreated can rely on the host, registry
    // and web view being set.
    instance.Initialize(registry, host);
    instance.OnCreated();
    return instance;
  }

  /// <summary>
  /// Creates a tool on the session that the view factory resolves (signing in or choosing a
  /// project first where the factory does). Returns null when there is no session or the tool
  /// cannot be created; the caller loads the tool (TryLoad).
  /// </summary>
  public static T CreateTool<T>(IClientServiceHost registry, IViewFactory views, params object[] args) where T : WebViewPluginBase
  {
    return Create<T>(registry, views.CreateView(registry), args);
  }

  /// <summary>Close the tool.</summary>
  public void CloseTool()
  {
    // OnClosing runs before Shutdown, while the host subscriptions and viewHost are still in
    // place.
    this.OnClosing();
    this.Shutdown();
  }

  private void Initialize(IClientServiceHost registry, IViewHost host)
  {
    // A second call throws; the flag is set only at the end, so an exception partway through
    // leaves the instance uninitialized but already subscribed to host events.
    if (isInitialized)
      throw new InvalidOperationException(StringTable.GetString(1874106312));
    if (host == null)
      throw new ArgumentException(StringTable.GetString(1874106340));
    SetCommandRegistry(registry);
    viewHost = host;
    viewHost.AddActivated(new EventHandler<ActivationArgs>(OnActivated));
    viewHost.AddLoaded(new EventHandler<EventArgs>(OnLoaded));
    viewHost.AddClosed(new EventHandler<ItemEventArgs>(OnClosed));
    PluginContext opts = this.GetConfiguration();
    // An existing Context takes priority and Settings is then ignored; if both are null no web
    // view is set and GetWebView returns null.
    if (opts.Context != null)
    {
      Uri uri = new Uri(StringTable.GetString(1874106180));
      this.GetCommandRegistry().RunCommands<PluginCommands>(opts.Context, opts.Commands, uri);
      this.SetWebView(opts.Context);
    }
    else if (opts.Settings != null)
    {
      // Layers is made non-null first so the concatenation below always has a list to extend.
      if (opts.Settings.GetLayers() == null)
        opts.Settings.SetLayers(new List<PluginCommands>());
      // Commands are appended after existing layers, so layers already present keep their order
      // and come first.
      if (opts.Commands != null && opts.Commands.Count > 0)
        opts.Settings.SetLayers(opts.Settings.GetLayers().Concat<PluginCommands>(opts.Commands).ToList<PluginCommands>());
      this.SetWebView(this.GetCommandRegistry().RunCommands<RenderOptions>(opts.Settings));
    }
    // OnInitializing runs before OnInitialized, and both run before isInitialized becomes true, so
    // IsInitialized still reports false inside them.
    this.OnInitializing();
    this.OnInitialized();
    isInitialized = true;
  }

  /// <summary>Whether the tool is initialized.</summary>
  public bool IsInitialized() => isInitialized;

  /// <summary>
  /// Override this method for initialization tasks. This is called right after the tool
  /// has been initialized.
  /// </summary>
  protected virtual void OnCreated()
  {
  }

  private void Shutdown()
  {
    if (viewHost != null)
    {
      // Each removal builds a new delegate for the same instance method; delegates compare equal
      // by target and method, so this matches the handler added in Initialize.
      viewHost.RemoveActivated(new EventHandler<ActivationArgs>(OnActivated));
      viewHost.RemoveLoaded(new EventHandler<EventArgs>(OnLoaded));
      viewHost.RemoveClosed(new EventHandler<ItemEventArgs>(OnClosed));
    }
    // Derived resources are released before Dispose clears viewHost, so ReleaseResources can still
    // reach the host.
    this.ReleaseResources();
    this.Dispose();
  }

  /// <summary>Override this method to use for shut down (webview etc.).</summary>
  protected virtual void OnClosing()
  {
  }

  /// <summary>Get the Addin.</summary>
  public IViewHost GetSession() => viewHost;

  protected virtual void OnInitializing()
  {
  }

  /// <summary>
  /// To be overridden by derived classes to dispose of unmanaged resources.
  /// </summary>
  protected virtual void ReleaseResources()
  {
  }

  private void OnActivated(object sender, ActivationArgs args) => this.OnNavigating(args);

  /// <summary>
  /// Invoked when the host activates the tool.
  /// </summary>
  protected virtual void OnNavigating(ActivationArgs args)
  {
  }

  private void OnClosed(object sender, EventArgs args) => this.OnWebViewReset();

  /// <summary>
  /// Invoked when the host closes the view.
  /// </summary>
  protected virtual void OnWebViewReset()
  {
  }

  /// <summary>
  /// Although wired to the host's Loaded event, this handler runs the session-ending path and
  /// closes the tool.
  /// </summary>
  private void OnLoaded(object sender, EventArgs args)
  {
    // Order is fixed: OnSessionEnding before the close, OnSessionEnded after Dispose, when
    // viewHost is already null.
    this.OnSessionEnding();
    this.CloseTool();
    this.OnSessionEnded();
  }

  /// <summary>
  /// Override this method for custom cleanup/shut-down tasks.
  /// </summary>
  protected virtual void OnSessionEnded()
  {
  }

  /// <summary>
  /// Check that the plugin version is valid.
  /// </summary>
  public bool IsSessionValid()
  {
    // A missing host is reported in the log and to the user, and counts as invalid rather than
    // throwing.
    if (viewHost == null)
    {
      FileLogger.Error(StringTable.GetString(1874106226), null);
      MessageBoxService.QueryResult(MessageCatalog.MessageTemplate149.Render(), MessageCatalog.MessageTemplate148.Render(), MessageButtons.OK, MessageIcon.Asterisk);
      return false;
    }
    return PluginVersionValidator.CheckPluginVersion(viewHost.GetPanel().GetVersion());
  }

  /// <summary>
  /// Open the window if ShouldLoad() allows it. Calls OpenWindow().
  /// </summary>
  public void TryLoad()
  {
    if (!this.ShouldLoad())
      return;
    this.OpenWindow();
  }

  /// <summary>Get the item state.</summary>
  public UploadItem GetItemState() => viewHost.GetState().GetSource();

  /// <summary>Add parameter to class flags.</summary>
  protected void AddOptions(HostOptions flag) => this.SetOptions(this.GetOptions() | flag);

  /// <summary>Remove parameter from class flags.</summary>
  protected void RemoveOptions(HostOptions flag) => this.SetOptions(this.GetOptions() & ~flag);

  /// <summary>Check if class has specified flag.</summary>
  public bool HasOption(HostOptions flag) => this.GetOptions().HasFlag(flag);

  /// <summary>Get the tool ID.</summary>
  public virtual string GetSessionId() => viewHost.GetPanel().BuildApiUrl();

  /// <summary>Check whether open window, defaults to true.</summary>
  protected virtual bool ShouldLoad() => true;

  /// <summary>
  /// Add commands to web window before its open. For backward compatibility and easy access to socket library, SessionCommands are added.
  /// </summary>
  public virtual void AddCommands(ref List<PluginCommands> commands)
  {
    TalbeZa.Core.SharedCommands.WebViewSharedCommands viewSharedCommands = new TalbeZa.Core.SharedCommands.WebViewSharedCommands()
    {
      WebViewSharedCommandsBehaviour = new ResizeBehaviour { CloseWindow = this.GetCommandRegistry().Start }
    };
    // Shared commands go in before SessionCommands; overrides that call the base keep this order.
    commands.Add(viewSharedCommands);
    commands.Add(new Calbedex.Plugins.Core.RPC.Commands.SessionCommands());
  }

  /// <summary>Get the main window handle (IntPtr).</summary>
  public IntPtr GetWindowHandle() => this.GetWebView()?.GetHandle() ?? IntPtr.Zero;

  /// <summary>Dispose method to be overridden.</summary>
  protected virtual void Release(bool disposing)
  {
    // Guards against repeated Dispose calls, including the one Shutdown makes after CloseTool.
    if (isDisposed)
      return;
    // Clearing viewHost makes later GetSession return null and host-based methods throw.
    viewHost = null;
    isDisposed = true;
  }

  /// <summary>Dispose managed and unmanaged resources.</summary>
  public void Dispose()
  {
    this.Release(true);
    GC.SuppressFinalize(this);
  }
}
