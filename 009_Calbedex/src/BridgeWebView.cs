/*
 * Hosts a WebView2 browser in WPF and passes messages between page script and .NET services and
 * commands. The constructor starts InitializeAsync without awaiting it. InitializeAsync creates
 * the browser environment, exposes a WebviewState host object, and starts two background threads:
 * one gets incomingMessages and the command serializers, the other gets the shared invocations
 * queue, and both get PostScript to send script back on the captured UI context.
 * OnWebMessageReceived handles RegisterService and AddProperty through per-namespace service
 * slots, so a GetServiceAsync task completes once the page registers that namespace; it queues
 * other messages for the request thread. Dispose waits for initialization before stopping both
 * threads.
 */
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

public sealed partial class BridgeWebView : WebView2
{
    /// <summary>
    /// Replaced on every restart and nulled on stop, so a cancelled and disposed source is never
    /// handed to a new thread.
    /// </summary>
    private CancellationTokenSource requestCancellation;

    private CancellationTokenSource logCancellation;

    /// <summary>
    /// Unbounded queue of page messages that OnWebMessageReceived does not handle itself; it is
    /// filled on the UI thread and given to the request-processing thread.
    /// </summary>
    private BlockingCollection<string> incomingMessages;

    private BlockingCollection<MethodInvocation> invocations;

    /// <summary>
    /// Keyed by service namespace. A slot is either a placeholder, for a page that registered
    /// before any request, or a typed slot holding a client and its completion.
    /// </summary>
    private ConcurrentDictionary<string, ServiceSlotBase> serviceSlots;

    private ConcurrentDictionary<string, RemoteCallSerializer<PluginCommands, object>> commandSerializers;

    private SynchronizationContext synchronizationContext;

    private string userDataFolder;

    private EventHandler loadFailed;

    private EventHandler closeRequested;

    private EventHandler<double> zoomChanged;

    private Task initializationTask;

    static BridgeWebView()
    {
        // Makes WPF look up the default style keyed by BridgeWebView rather than by WebView2.
        FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(BridgeWebView), new FrameworkPropertyMetadata(typeof(BridgeWebView)));
    }

    public BridgeWebView(ServerTarget serverTarget, string hostVersion, Action<string, Exception> errorHandler = null, bool? devToolsOverride = null)
    {
        // The field starts null, so this always sets "Calbedex". InitializeAsync reads the folder
        // before its first await, so later SetUserDataFolder calls do not move the browser data.
        if (string.IsNullOrWhiteSpace(GetUserDataFolder()))
        {
            SetUserDataFolder("Calbedex");
        }

        incomingMessages = new BlockingCollection<string>();
        // Capacity 1: Add blocks while one invocation is still waiting to be taken.
        invocations = new BlockingCollection<MethodInvocation>(1);
        serviceSlots = new ConcurrentDictionary<string, ServiceSlotBase>();
        commandSerializers = new ConcurrentDictionary<string, RemoteCallSerializer<PluginCommands, object>>();
        // PostScript posts to this context so that ExecuteScriptAsync runs on the constructing
        // thread, so the control must be created on the UI thread.
        synchronizationContext = SynchronizationContext.Current;
        // Not awaited here. Dispose awaits it so that the threads it starts exist before they are
        // stopped.
        initializationTask = InitializeAsync(serverTarget, hostVersion, devToolsOverride, errorHandler);
    }

    public string GetUserDataFolder()
    {
        return userDataFolder;
    }

    public void SetUserDataFolder(string folder)
    {
        userDataFolder = folder;
    }

    /// <summary>
    /// Adds to the handlers that OnNavigationCompleted raises when a navigation fails. If another
    /// thread changes the list between the read and the exchange, CompareExchange returns a value
    /// other than expected, and the combine is retried on the newer list, so no concurrent add or
    /// remove is lost.
    /// </summary>
    public void AddLoaded(EventHandler handler)
    {
        EventHandler current = loadFailed;
        EventHandler expected;
        do
        {
            expected = current;
            EventHandler combined = (EventHandler)Delegate.Combine(expected, handler);
            current = Interlocked.CompareExchange(ref loadFailed, combined, expected);
        }
        while (current != expected);
    }

    /// <summary>
    /// Same retry loop as AddLoaded, removing from the navigation-failure list; removing an absent
    /// handler leaves the list unchanged.
    /// </summary>
    public void RemoveLoaded(EventHandler handler)
    {
        EventHandler current = loadFailed;
        EventHandler expected;
        do
        {
            expected = current;
            EventHandler remaining = (EventHandler)Delegate.Remove(expected, handler);
            current = Interlocked.CompareExchange(ref loadFailed, remaining, expected);
        }
        while (current != expected);
    }

    /// <summary>
    /// Lock-free add to the handlers raised when the page sends the "Unknown" message.
    /// </summary>
    public void AddCloseRequested(EventHandler handler)
    {
        EventHandler current = closeRequested;
        EventHandler expected;
        do
        {
            expected = current;
            EventHandler combined = (EventHandler)Delegate.Combine(expected, handler);
            current = Interlocked.CompareExchange(ref closeRequested, combined, expected);
        }
        while (current != expected);
    }

    /// <summary>
    /// Lock-free removal from the close-request handlers, retrying like AddLoaded.
    /// </summary>
    public void RemoveCloseRequested(EventHandler handler)
    {
        EventHandler current = closeRequested;
        EventHandler expected;
        do
        {
            expected = current;
            EventHandler remaining = (EventHandler)Delegate.Remove(expected, handler);
            current = Interlocked.CompareExchange(ref closeRequested, remaining, expected);
        }
        while (current != expected);
    }

    /// <summary>
    /// Lock-free add to zoomChanged, using the same compare-and-swap retry as AddLoaded.
    /// </summary>
    public void AddZoomChanged(EventHandler<double> handler)
    {
        EventHandler<double> current = zoomChanged;
        EventHandler<double> expected;
        do
        {
            expected = current;
            EventHandler<double> combined = (EventHandler<double>)Delegate.Combine(expected, handler);
            current = Interlocked.CompareExchange(ref zoomChanged, combined, expected);
        }
        while (current != expected);
    }

    public void RemoveZoomChanged(EventHandler<double> handler)
    {
        EventHandler<double> current = zoomChanged;
        EventHandler<double> expected;
        do
        {
            expected = current;
            EventHandler<double> remaining = (EventHandler<double>)Delegate.Remove(expected, handler);
            current = Interlocked.CompareExchange(ref zoomChanged, remaining, expected);
        }
        while (current != expected);
    }

    /// <summary>
    /// Cancelling signals the running processor to stop. Nulling the field lets a later start or a
    /// second stop run without touching a disposed source.
    /// </summary>
    private void StopRequestProcessing()
    {
        requestCancellation?.Cancel();
        requestCancellation?.Dispose();
        requestCancellation = null;
    }

    /// <summary>
    /// Any earlier processor is told to stop before a new one starts. Background threads do not
    /// keep the process alive at exit.
    /// </summary>
    private void StartRequestProcessing(Action<string, Exception> errorHandler)
    {
        StopRequestProcessing();
        requestCancellation = new CancellationTokenSource();
        new Thread(new RequestProcessor(requestCancellation.Token, commandSerializers, incomingMessages, PostScript, errorHandler).ProcessRequests)
        {
            IsBackground = true
        }.Start();
    }

    private void StopLogDispatching()
    {
        logCancellation?.Cancel();
        logCancellation?.Dispose();
        logCancellation = null;
    }

    /// <summary>
    /// Same restart pattern as StartRequestProcessing, for the thread that gets the invocations
    /// queue.
    /// </summary>
    private void StartLogDispatching(Action<string, Exception> errorHandler)
    {
        StopLogDispatching();
        logCancellation = new CancellationTokenSource();
        new Thread(new LogDispatcher(logCancellation.Token, invocations, PostScript, errorHandler).Run)
        {
            IsBackground = true
        }.Start();
    }

    /// <summary>
    /// Initialization failures are ignored here so that disposal still stops the threads and
    /// disposes the base control.
    /// </summary>
    protected override async void Dispose(bool disposing)
    {
        try
        {
            await initializationTask;
        }
        catch (Exception)
        {
        }

        StopRequestProcessing();
        StopLogDispatching();
        base.Dispose(disposing);
    }

    private void OnWebMessageReceived(object sender, CoreWebView2WebMessageReceivedEventArgs args)
    {
        // Example: "AddProperty@svc@user@pw" splits into four parts, and the first part picks the
        // branch below.
        string message = args.TryGetWebMessageAsString();
        string[] parts = message.Split('@');
        // If a typed slot is waiting, completing it resolves the GetServiceAsync task. A
        // placeholder reports NeedsRecreate, so it is left alone and its throwing Complete is
        // never reached.
        if (parts[0].Equals("RegisterService"))
        {
            string serviceName = parts[1];
            if (serviceSlots.TryGetValue(serviceName, out ServiceSlotBase slot))
            {
                if (!slot.NeedsRecreate())
                {
                    slot.Complete();
                }
            }
            else
            {
                // No client has been requested yet. The placeholder lets a later GetServiceAsync
                // build the slot and complete it at once.
                serviceSlots[serviceName] = new NullServiceSlot();
            }
        }
        else if (parts[0].Equals("AddProperty"))
        {
            string serviceName = parts[1];
            string userName = parts[2];
            string password = parts[3];
            if (serviceSlots.TryGetValue(serviceName, out ServiceSlotBase slot))
            {
                ConnectionInfo item = new ConnectionInfo
                {
                    Host = serviceName,
                    UserName = userName,
                    Password = password
                };
                // Placeholders have null requests, so the credentials are dropped until a typed
                // slot exists. The queue holds one item, so Add blocks while an earlier one is
                // unconsumed.
                slot.requests?.Add(item);
            }
        }
        else if (parts[0].Equals("Unknown"))
        {
            // "Unknown" is treated as a close request; handlers receive null event args.
            closeRequested?.Invoke(this, null);
        }
        else
        {
            // All other messages go to the request-processing thread.
            incomingMessages.Add(message);
        }
    }

    /// <summary>
    /// Can be called from the worker threads; the script runs later on the captured context, not
    /// before this returns.
    /// </summary>
    public void PostScript(string script)
    {
        synchronizationContext.Post(ExecuteScript, script);
    }

    private bool AreDevToolsAllowed()
    {
        // Returns false, so dev tools, default context menus and the devToolsOverride window all
        // stay off.
        return false;
    }

    private async Task InitializeAsync(ServerTarget serverTarget, string hostVersion, bool? devToolsOverride, Action<string, Exception> errorHandler)
    {
        CreationProperties = null;
        if (errorHandler == null)
        {
            // A no-op handler lets the worker threads call errorHandler without checking for null.
            errorHandler = (message, exception) => { };
        }

        // Example: with the folder set in the constructor, this resolves to
        // LocalApplicationData\Calbedex\Calbedex.
        string dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Calbedex", GetUserDataFolder());
        CoreWebView2Environment environment = await CoreWebView2Environment.CreateAsync(null, dataFolder);
        await EnsureCoreWebView2Async(environment);
        base.CoreWebView2.NavigationCompleted += OnNavigationCompleted;
        base.CoreWebView2.Settings.AreBrowserAcceleratorKeysEnabled = false;
        // Page script can read the host value, the version and InWebView through "ScriptObject".
        // WebView2 requires host objects to be COM-visible, hence WebviewState's attributes.
        base.CoreWebView2.AddHostObjectToScript("ScriptObject", new WebviewState
        {
            WebViewHost = serverTarget.GetValue(),
            WebViewHostVersion = hostVersion
        });
        base.CoreWebView2.Settings.AreHostObjectsAllowed = true;
        base.CoreWebView2.Settings.IsScriptEnabled = true;
        base.CoreWebView2.Settings.IsWebMessageEnabled = true;
        bool openDevTools = AreDevToolsAllowed() && devToolsOverride == true;
        base.CoreWebView2.Settings.AreDevToolsEnabled = AreDevToolsAllowed();
        base.CoreWebView2.Settings.AreDefaultContextMenusEnabled = AreDevToolsAllowed();
        // Failures setting these settings are swallowed so that initialization still finishes.
        try
        {
            base.CoreWebView2.Settings.IsPasswordAutosaveEnabled = true;
            base.CoreWebView2.Settings.IsGeneralAutofillEnabled = true;
        }
        catch (Exception)
        {
        }

        try
        {
            base.CoreWebView2.Settings.IsZoomControlEnabled = false;
            base.CoreWebView2.Settings.IsPinchZoomEnabled = false;
            base.CoreWebView2.Settings.IsSwipeNavigationEnabled = false;
        }
        catch (Exception)
        {
        }

        // Both workers start before WebMessageReceived is subscribed, so every queued message
        // already has a running consumer.
        StartRequestProcessing(errorHandler);
        StartLogDispatching(errorHandler);
        WebMessageReceived += OnWebMessageReceived;
        if (openDevTools)
        {
            base.CoreWebView2.OpenDevToolsWindow();
        }
    }

    /// <summary>
    /// Pending GetServiceAsync tasks stay incomplete. The next request for a namespace builds a new
    /// slot.
    /// </summary>
    public void ClearServiceSlots()
    {
        serviceSlots.Clear();
    }

    /// <summary>
    /// A new client is built on each call just to read its namespace. With no slot, a new slot
    /// completes when the page sends RegisterService. With a placeholder, the page has already
    /// registered, so the new slot completes at once. With an existing typed slot, its task is
    /// returned and this client is discarded.
    /// </summary>
    public Task<ClientServiceType> GetServiceAsync<ClientServiceType>() where ClientServiceType : ServiceClientBase, new()
    {
        ClientServiceType client = new ClientServiceType();
        string serviceNamespace = client.ClientServiceNamespace;
        if (!serviceSlots.TryGetValue(serviceNamespace, out var slot))
        {
            slot = CreateServiceSlot(client);
            serviceSlots[serviceNamespace] = slot;
        }
        else if (slot.NeedsRecreate())
        {
            slot = CreateServiceSlot(client);
            serviceSlots[serviceNamespace] = slot;
            slot.Complete();
        }

        // Throws InvalidCastException if the namespace's slot was created for a different client
        // type.
        return ((ServiceSlot<ClientServiceType>)slot).completion.Task;
    }

    private ServiceSlotBase CreateServiceSlot<ClientServiceType>(ClientServiceType client) where ClientServiceType : ServiceClientBase
    {
        TaskCompletionSource<ClientServiceType> completion = new TaskCompletionSource<ClientServiceType>();
        BlockingCollection<ConnectionInfo> requests = new BlockingCollection<ConnectionInfo>(1);
        // The client shares the invocations queue with every other client but gets its own
        // one-item requests queue, which is filled by AddProperty messages.
        client.Initialize(invocations, requests);
        ServiceSlot<ClientServiceType> slot = new ServiceSlot<ClientServiceType>
        {
            service = client,
            completion = completion,
            requests = requests
        };
        return slot;
    }

    public void RegisterCommands<ServiceCommandsType>(ServiceCommandsType commands) where ServiceCommandsType : PluginCommands
    {
        string commandsNamespace = commands.CommandsNamespace;
        // Duplicates throw rather than overwrite an existing serializer.
        if (commandSerializers.ContainsKey(commandsNamespace))
        {
            throw new Exception("Commands namespace already exists: " + commandsNamespace + ".\nYou probably registered the same service twice.");
        }

        RemoteCallSerializer<PluginCommands, object> serializer = new RemoteCallSerializer<PluginCommands, object>(commands, new ObjectSerializer());
        commandSerializers[commandsNamespace] = serializer;
    }

    /// <summary>
    /// Returns false instead of throwing when the namespace is already registered.
    /// </summary>
    public bool TryRegisterCommands<ServiceCommandsType>(ServiceCommandsType commands) where ServiceCommandsType : PluginCommands
    {
        string commandsNamespace = commands.CommandsNamespace;
        if (!commandSerializers.ContainsKey(commandsNamespace))
        {
            RegisterCommands(commands);
            return true;
        }

        return false;
    }

    private void ExecuteScript(object script)
    {
        // The result is discarded, so script completion and script errors are not observed.
        _ = ExecuteScriptAsync((string)script);
    }

    private void OnNavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs args)
    {
        // Only failed navigations raise the handlers added through AddLoaded.
        if (!args.IsSuccess)
        {
            this.loadFailed?.Invoke(this, null);
        }
    }

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class WebviewState
    {
        /// <summary>
        /// Starts true and is readable from page script through the host object.
        /// </summary>
        private bool inWebView = true;

        private string webViewHost;

        private string webViewHostVersion;

        public bool InWebView
        {
            get
            {
                return inWebView;
            }

            set
            {
                inWebView = value;
            }
        }

        public string WebViewHost
        {
            get
            {
                return webViewHost;
            }

            set
            {
                webViewHost = value;
            }
        }

        public string WebViewHostVersion
        {
            get
            {
                return webViewHostVersion;
            }

            set
            {
                webViewHostVersion = value;
            }
        }
    }

    /// <summary>
    /// Common base that lets placeholders and typed slots share one dictionary.
    /// </summary>
    private abstract class ServiceSlotBase
    {
        public BlockingCollection<ConnectionInfo> requests;

        public abstract void Complete();

        public abstract bool NeedsRecreate();
    }

    /// <summary>
    /// Placeholder stored when the page registers first. NeedsRecreate makes callers replace it,
    /// and no path in this class calls its Complete.
    /// </summary>
    private sealed class NullServiceSlot : ServiceSlotBase
    {
        public override bool NeedsRecreate()
        {
            return true;
        }

        public override void Complete()
        {
            throw new NotImplementedException("fhu");
        }
    }

    private sealed class ServiceSlot<T0> : ServiceSlotBase where T0 : ServiceClientBase
    {
        public T0 service;

        public TaskCompletionSource<T0> completion;

        public override bool NeedsRecreate()
        {
            return false;
        }

        public override void Complete()
        {
            // This guard makes repeated RegisterService messages harmless, since SetResult throws
            // on an already completed task.
            if (!completion.Task.IsCompleted)
            {
                completion.SetResult(service);
            }
        }
    }

    /// <summary>
    /// Deserialize turns null into an empty string and returns anything else unchanged; Serialize
    /// returns an empty string.
    /// </summary>
    internal sealed class ObjectSerializer : IStringConverter<object>
    {
        public string Serialize(object value)
        {
            return string.Empty;
        }

        public object Deserialize(object value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            return value;
        }
    }
}
