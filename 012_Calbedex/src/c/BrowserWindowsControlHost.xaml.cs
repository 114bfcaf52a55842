namespace c {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Calbedex.Plugins.Core.Shared.Services;

    public partial class BrowserWindowsControlHost : UserControl, IServiceHost, IDisposable {

        private BrowserControl _browser;

        protected readonly string ContentId;

        private bool _disposed;

        public event EventHandler Disposed;

        public BrowserWindowsControlHost(string contentId) {
            ContentId = contentId;
            XamlLoader.LoadEmbeddedXaml(this, StringTable.gfn(-1738784178));
        }

        public string GetContentId() {
            return ContentId;
        }

        public void LoadContent(IViewHost viewHost, string name, ViewOptions options) {
            // Any previous browser is disposed and removed, so at most one browser is ever hosted.
            ClearContent();
            // The browser is built before navigation so NavigateTo has a target; the initial page
            // is set before the control joins the visual tree.
            _browser = new BrowserControl(viewHost, name, options.tnf, options.tng);
            if (options.tnh != null) {
                NavigateTo(options.tnh);
            }
            RootGrid.Children.Add(_browser);
        }

        public void InvokeService<ClientServiceType>(Action<ClientServiceType> action) where ClientServiceType : BaseClientService, new() {
            ServiceInvocation<ClientServiceType> invocation = new ServiceInvocation<ClientServiceType>();
            invocation.ServiceAction = action;
            invocation.Owner = this;
            if (_browser != null) {
                // Nothing runs when no browser is loaded yet; the call is dropped rather than
                // queued.
                UiThread.qdu(new Action(invocation.Run));
            }
        }

        public bool IsBrowserVisible() {
            BrowserControl browser = _browser;
            return browser != null && browser.IsVisible;
        }

        public BrowserControl GetBrowserElement() {
            return _browser;
        }

        public void ExecuteCommand<ServiceCommandsType>(ServiceCommandsType command) where ServiceCommandsType : CommandsBase {
            // Commands after disposal or before LoadContent are ignored silently.
            if (_browser == null || _disposed) {
                return;
            }
            _browser.tmd<ServiceCommandsType>(command);
        }

        public void NavigateTo(Uri uri) {
            if (_browser != null) {
                // Source is set through the dispatcher so callers on other threads can navigate;
                // Invoke blocks until it is applied.
                Dispatcher.Invoke(new Action(() => _browser.Source = uri));
                return;
            }
            // Without a browser the request is only logged, never kept for later.
            Logger.goe($"{StringTable.gfn(-1738784164)}{uri}{StringTable.gfn(-1738784141)}", null);
        }

        public void FocusPanel() {
            Focus();
        }

        public void ClearContent() {
            foreach (object child in RootGrid.Children) {
                if (child is IDisposable disposable) {
                    disposable.Dispose();
                }
            }
            RootGrid.Children.Clear();
        }

        public void OpenPage(EntityId entityId, string baseAddress, string suffix) {
            // A null suffix is replaced so the joined address always has three parts.
            string address = JoinParts(new string[] { baseAddress, entityId.ToString(), suffix ?? StringTable.gfn(-1738784237) });
            NavigateTo(new Uri(address));
        }

        public void SetOwnerHandle(nint handle) {
        }

        public nint GetOwnerHandle() {
            return IntPtr.Zero;
        }

        private static string JoinParts(string[] parts) {
            return string.Join(StringTable.gfn(-1738785840), parts);
        }

        protected virtual void Dispose2(bool disposing) {
            if (!_disposed) {
                if (disposing) {
                    try {
                        // Listener exceptions are swallowed so one failing handler cannot stop the
                        // children from being disposed.
                        Disposed?.Invoke(this, EventArgs.Empty);
                    } catch {
                    }
                    ClearContent();
                }
                // Set even when called without disposing, so later calls do nothing.
                _disposed = true;
            }
        }

        public void Dispose() {
            Dispose2(true);
            GC.SuppressFinalize(this);
        }

        private sealed partial class ServiceInvocation<T> where T : BaseClientService, new() {
            public Action<T> ServiceAction;
            public BrowserWindowsControlHost Owner;
        }
    }
}
