/*
 * Keeps plugin contexts in two places: a dictionary by name, which RunCommands fills and
 * RemoveContext empties, and a stack of active contexts, which RegisterContext pushes to and
 * GetActiveContext, Stop and CloseActiveWindow read. RunCommands first tries to free the name. It
 * then initializes the context and registers its commands through ThreadHelper.Send before
 * recording it. Windows are built from render options and are shown, hidden or closed through
 * WindowManager or through their own dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Calbedex.Plugins.Core.Shared.Services;
using EntryDialogs;

public sealed class ClientServiceHost : IClientServiceHost, IDisposable
{
	private sealed class PendingRegistration<T> where T : PluginCommands
	{
		public IPluginContext document;

		public LogSettings options;

		public List<T> candidates;

		/// <summary>
		/// The context is initialized before any command is registered, and a null list still
		/// initializes it but registers nothing.
		/// </summary>
		internal void Execute()
		{
			document.Initialize(CadSession.GetCadProduct(), CadSession.GetPluginVersionString(), options);
			if (candidates == null)
			{
				return;
			}
			foreach (T command in candidates)
			{
				document.RegisterCommands<PluginCommands>(command);
			}
		}
	}

	private sealed class CloseRequest
	{
		public BrowserWindow document;

		/// <summary>
		/// AllowClose is called before Close, and both run on the window's dispatcher thread.
		/// </summary>
		internal void CloseSafely()
		{
			document.AllowClose();
			document.Close();
		}
	}

	private sealed class ShutdownRequest
	{
		public BrowserWindow document;

		internal void ShutdownDocument()
		{
			WindowManager.GetInstance().Show(document, null, null);
		}
	}

	private bool disposed;

	private bool unregistering;

	private readonly nint ownerHandle;

	/// <summary>
	/// The most recently registered context is on top.
	/// </summary>
	private readonly LinkedStack<IPluginContext> activeContexts = new LinkedStack<IPluginContext>();

	private readonly Dictionary<string, IPluginContext> contexts = new Dictionary<string, IPluginContext>();

	public ClientServiceHost()
	{
		ownerHandle = IntPtr.Zero;
	}

	public ClientServiceHost(nint ownerHandle)
	{
		this.ownerHandle = ownerHandle;
	}

	/// <summary>
	/// Any context already holding the name is removed first. If its window refuses to close, or it
	/// was never on the active stack, the name stays taken: the call logs and returns, and the new
	/// context is neither initialized nor recorded.
	/// </summary>
	public void RunCommands<CommandType>(IPluginContext context, List<CommandType> commands, Uri logUri) where CommandType : PluginCommands
	{
		PendingRegistration<CommandType> registration = new PendingRegistration<CommandType>();
		registration.document = context;
		registration.candidates = commands;
		if (registration.document == null)
		{
			FileLogger.Debug(StringTable.Get(1874085891), null);
			return;
		}
		string name = registration.document.GetName();
		RemoveContext(name);
		registration.options = new LogSettings
		{
			ErrorHandler = FileLogger.GetErrorHandler(),
			IsEnabled = CadSession.IsDebugEnabled,
			LogUri = logUri
		};
		if (contexts.ContainsKey(name))
		{
			FileLogger.Info(StringTable.Get(1874085924) + name, null);
			return;
		}
		ThreadHelper.Send(new Action(registration.Execute), null);
		contexts.Add(name, registration.document);
	}

	/// <summary>
	/// Creates the tool window the options describe (name, title, size in pixels or as fractions of
	/// the work area, position or centred, owner, close approval) and runs its command groups in it
	/// at the start address the options hold as their description. Returns null when the window's
	/// name stays taken by a window that cannot close.
	/// </summary>
	public IPluginContext RunCommands<OptionsType>(OptionsType windowOptions)
	{
		RenderOptions options = windowOptions as RenderOptions;
		if (options == null)
		{
			return null;
		}
		BrowserWindow window = null;
		// The window variable is read right after this call, so the code relies on Send having run
		// the lambda before it returns.
		ThreadHelper.Send(new Action(() => window = CreateWindow(options)), null);
		string address = options.GetDescription();
		RunCommands(window, options.GetLayers(), string.IsNullOrEmpty(address) ? null : new Uri(address));
		// This compares instances. If another context kept the name, RunCommands above left that
		// one in place, so the lookup yields the other object and null is returned.
		return GetContext(window.GetName()) == window ? window : null;
	}

	private BrowserWindow CreateWindow(RenderOptions options)
	{
		System.Windows.Rect area = System.Windows.SystemParameters.WorkArea;
		// Width falls back from pixels, to a fraction of the work area, to 400: a width of 0 and a
		// rotation of 0.5 on a 1920-pixel work area give 960. Height does the same with GetScale
		// and 200, and a zero handle falls back to ownerHandle.
		BrowserWindow window = new BrowserWindow(new GridSettings
		{
			Label = options.GetName(),
			Description = options.GetTitle(),
			Columns = options.GetWidth() > 0 ? options.GetWidth() : options.GetRotation() > 0 ? (int)(area.Width * options.GetRotation()) : 400,
			Rows = options.GetHeight() > 0 ? options.GetHeight() : options.GetScale() > 0 ? (int)(area.Height * options.GetScale()) : 200,
			IsEnabled = options.GetIsEnabled(),
			Handle = options.GetHandle() != 0 ? options.GetHandle() : ownerHandle
		});
		// Any non-zero coordinate switches to manual placement, so (0, 0) always means centred on
		// screen.
		if (options.GetLeft() != 0 || options.GetTop() != 0)
		{
			window.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
			window.Left = options.GetLeft();
			window.Top = options.GetTop();
		}
		else
		{
			window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
		}
		return window;
	}

	public void RegisterContext(IPluginContext context)
	{
		ShutdownRequest request = new ShutdownRequest();
		if (context == null)
		{
			return;
		}
		// Removing and then pushing moves an already active context to the top instead of stacking
		// it twice.
		activeContexts.Remove(context);
		activeContexts.Push(context);
		request.document = context as BrowserWindow;
		if (request.document == null)
		{
			return;
		}
		// On an STA thread the window is shown directly; otherwise the call is marshalled through
		// ThreadHelper.Send.
		if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
		{
			WindowManager.GetInstance().Show(request.document, null, null);
			return;
		}
		ThreadHelper.Send(new Action(request.ShutdownDocument), null);
	}

	public void UnregisterContext(IPluginContext context)
	{
		// The flag turns a nested call made while RegisterContext runs into a logged warning
		// instead of a second pass.
		if (unregistering)
		{
			FileLogger.Warn(StringTable.Get(1874086336), null);
			return;
		}
		unregistering = true;
		RegisterContext(context);
		unregistering = false;
	}

	public IPluginContext GetContext(string name)
	{
		return contexts.TryGetValue(name, out IPluginContext context) ? context : null;
	}

	public IPluginContext GetActiveContext()
	{
		if (activeContexts.Count == 0)
		{
			return null;
		}
		return activeContexts.Peek();
	}

	public IPluginContext CreateContext()
	{
		// Prefers the top of the active stack, then the last entry the dictionary enumerates, and
		// returns null when both are empty.
		IPluginContext active = GetActiveContext();
		if (active != null)
		{
			return active;
		}
		if (contexts.Count == 0)
		{
			return null;
		}
		return contexts.LastOrDefault().Value;
	}

	public void Start()
	{
		ThreadHelper.Send(new Action(CloseActiveWindow), null);
	}

	public void Stop()
	{
		BrowserWindow window = GetActiveContext() as BrowserWindow;
		if (window == null)
		{
			return;
		}
		WindowManager.GetInstance().Hide(window);
	}

	public void UseService<ClientServiceType>(IPluginContext context, Action<ClientServiceType> action) where ClientServiceType : BaseClientService, new()
	{
		if (context == null)
		{
			FileLogger.Debug(StringTable.Get(1874085863), null);
			return;
		}
		string name = context.GetName();
		// The call goes to the context registered under that name, which need not be the object
		// passed in.
		IPluginContext registered = GetContext(name);
		if (registered == null)
		{
			FileLogger.Debug(StringTable.Get(1874085805), null);
			return;
		}
		registered.UseService<ClientServiceType>(action);
	}

	public void RemoveContext(string name)
	{
		if (disposed)
		{
			return;
		}
		IPluginContext context = GetContext(name);
		if (context == null)
		{
			return;
		}
		BrowserWindow window = context as BrowserWindow;
		if (window != null && !window.CanClose())
		{
			return;
		}
		// A context that is in the dictionary but was never pushed by RegisterContext is logged
		// and kept.
		if (!activeContexts.Remove(context))
		{
			FileLogger.Debug(StringTable.Get(1874085751), null);
			return;
		}
		context.Dispose();
		contexts.Remove(name);
	}

	public bool IsRunning(IPluginContext context)
	{
		if (context == null)
		{
			return false;
		}
		return context.IsRunning() & activeContexts.Contains(context);
	}

	private void DisposeAll()
	{
		activeContexts.Clear();
		foreach (IPluginContext context in contexts.Values.OfType<IPluginContext>())
		{
			context.Dispose();
		}
		contexts.Clear();
	}

	protected void DisposeCore(bool disposing)
	{
		// Later calls do nothing, and once the flag is set RemoveContext returns early too.
		if (disposed)
		{
			return;
		}
		if (disposing)
		{
			DisposeAll();
			activeContexts.Clear();
			contexts.Clear();
		}
		disposed = true;
	}

	public void Dispose()
	{
		DisposeCore(true);
		GC.SuppressFinalize(this);
	}

	public nint GetOwnerHandle()
	{
		return ownerHandle;
	}

	public void CloseActiveWindow()
	{
		CloseRequest request = new CloseRequest();
		request.document = GetActiveContext() as BrowserWindow;
		if (request.document == null)
		{
			return;
		}
		request.document.Dispatcher.Invoke(new Action(request.CloseSafely));
	}
}
