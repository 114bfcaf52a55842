/*
 * Hosts one BridgeWebView inside RootGrid and exposes it as a client session. Connect first calls
 * Disconnect, which disposes every disposable child of the grid, then builds a new browser,
 * optionally navigates it, and adds it to the grid. SetEndpoint and OpenPage set the browser's
 * Source on the UI thread, and SetEndpoint logs an error instead when no browser exists. The
 * _browser field is the shared state: it is null before Connect and after Disconnect, and
 * GetService, IsConnected, RegisterCommands and SetEndpoint all check it. Dispose raises Disposed
 * and then disconnects.
 */
namespace c {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Calbedex.Plugins.Core.Shared.Services;

    public partial class BrowserWindowsControlHost : UserControl, IClientSession, IDisposable {

        private BridgeWebView _browser;

        protected readonly string ContentId;

        private bool _disposed;

        public event EventHandler Disposed;

        public BrowserWindowsControlHost(string contentId) {
            ContentId = contentId;
            XamlLoader.LoadEmbeddedXaml(this, StringTable.gfn(-1738784178));
        }

        public string GetToken() {
            return ContentId;
        }

        public void Connect(ServerTarget viewHost, string name, CallbackOptions options) {
            // Calling Disconnect first keeps the grid to a single browser, so a repeated Connect
            // disposes the old one instead of stacking a second.
            Disconnect();
            // The browser is built before navigation so SetEndpoint has a target; the initial page
            // is set before the control joins the visual tree.
            _browser = new BridgeWebView(viewHost, name, options.ErrorCallback, options.IsEnabled);
            if (options.TargetUri != null) {
                SetEndpoint(options.TargetUri);
            }
            RootGrid.Children.Add(_browser);
        }

        public void GetService<ClientServiceType>(Action<ClientServiceType> action) where ClientServiceType : BaseClientService, new() {
            ServiceInvocation<ClientServiceType> invocation = new ServiceInvocation<ClientServiceType>();
            invocation.ServiceAction = action;
            invocation.Owner = this;
            // A worker thread is started only when a browser exists; before Connect or after
            // Disconnect the action is never handed on.
            if (_browser != null) {
                ThreadHelper.StartThread(new Action(invocation.Run));
            }
        }

        public bool IsConnected() {
            BridgeWebView browser = _browser;
            // The field is copied to a local so a Disconnect between the null check and the
            // IsVisible read cannot null it. A browser that exists but is not visible counts as
            // not connected.
            return browser != null && browser.IsVisible;
        }

        public BridgeWebView GetBrowserElement() {
            return _browser;
        }

        public void RegisterCommands<ServiceCommandsType>(ServiceCommandsType command) where ServiceCommandsType : PluginCommands {
            // Commands after disposal or before Connect are ignored silently.
            if (_browser == null || _disposed) {
                return;
            }
            _browser.TryRegisterCommands<ServiceCommandsType>(command);
        }

        public void SetEndpoint(Uri uri) {
            if (_browser != null) {
                // Invoke is synchronous, so the caller waits until Source is set on the UI thread.
                Dispatcher.Invoke(new Action(() => _browser.Source = uri));
                return;
            }
            FileLogger.Error($"{StringTable.gfn(-1738784164)}{uri}{StringTable.gfn(-1738784141)}", null);
        }

        public void Reconnect() {
            Focus();
        }

        public void Disconnect() {
            foreach (object child in RootGrid.Children) {
                if (child is IDisposable disposable) {
                    disposable.Dispose();
                }
            }
            RootGrid.Children.Clear();
            _browser = null;
        }

        public void OpenPage(EntityId entityId, string baseAddress, string suffix) {
            // The base address, the entity id's string form and the suffix are joined with a
            // separator. A null suffix is replaced by a stored default. new Uri throws if the
            // joined text is not a valid absolute URI.
            string address = JoinParts(new string[] { baseAddress, entityId.ToString(), suffix ?? StringTable.gfn(-1738784237) });
            SetEndpoint(new Uri(address));
        }

        public void SetHandle(nint handle) {
        }

        public nint GetHandle() {
            return IntPtr.Zero;
        }

        private static string JoinParts(string[] parts) {
            return string.Join(StringTable.gfn(-1738785840), parts);
        }

        protected virtual void Dispose(bool disposing) {
            if (!_disposed) {
                if (disposing) {
                    try {
                        // Handlers run before the children are torn down. Their exceptions are
                        // swallowed so that Disconnect still runs.
                        Disposed?.Invoke(this, EventArgs.Empty);
                    } catch {
                    }
                    Disconnect();
                }
                // The flag is set on every first call, so later Dispose calls do nothing and
                // RegisterCommands refuses work.
                _disposed = true;
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private sealed partial class ServiceInvocation<T> where T : BaseClientService, new() {
            public Action<T> ServiceAction;
            public BrowserWindowsControlHost Owner;
        }
    }
}
