/*
 * Hosts one BridgeWebView inside a WPF control and exposes it as a client session. Connect
 * replaces any current browser, optionally sets its address, and adds it to the grid. Disconnect
 * disposes every disposable child and clears the field. Most other calls, including SetEndpoint,
 * RegisterCommands, GetService and IsConnected, check for a live browser first. SetEndpoint
 * marshals the source change onto the control's dispatcher.
 */
namespace Shell
{
    public partial class BrowserHostControl : System.Windows.Controls.UserControl, IClientSession, System.IDisposable
    {
        /// <summary>
        /// The one hosted browser; null before Connect and after Disconnect. The null checks
        /// throughout depend on this.
        /// </summary>
        private BridgeWebView _browser;

        /// <summary>
        /// Returned as the session token by GetToken.
        /// </summary>
        protected readonly string Identifier;

        /// <summary>
        /// Set once by ReleaseResources, after which RegisterCommands does nothing.
        /// </summary>
        private bool _disposed;

        public BrowserHostControl(string identifier)
        {
            Identifier = identifier;
            // Loads the embedded markup that defines HostGrid. It has to run before Connect or
            // Disconnect touch the grid.
            XamlLoader.LoadEmbeddedXaml(this, StringTable.qlt(-1170405193));
        }

        /// <summary>
        /// Raised only from ReleaseResources when disposing, and at most once.
        /// </summary>
        public event System.EventHandler Changed;

        public string GetToken()
        {
            return Identifier;
        }

        public void Connect(ServerTarget host, string address, CallbackOptions options)
        {
            // Clears and disposes any earlier browser first, so the grid never holds two browsers.
            Disconnect();
            BridgeWebView browser = new BridgeWebView(host, address, options.ErrorCallback, options.IsEnabled);
            _browser = browser;
            // The address is applied before the browser is added to the grid. Because _browser is
            // already set, SetEndpoint takes its dispatcher path rather than logging.
            if (options.TargetUri != null)
            {
                SetEndpoint(options.TargetUri);
            }
            HostGrid.Children.Add(_browser);
        }

        /// <summary>
        /// Starts the runner on a new thread through ThreadHelper. If no browser is connected, no
        /// thread starts and the runner is dropped, so the callback is not invoked.
        /// </summary>
        public void GetService<ClientServiceType>(System.Action<ClientServiceType> callback) where ClientServiceType : Calbedex.Plugins.Core.Shared.Services.BaseClientService, new()
        {
            ServiceRunner<ClientServiceType> runner = new ServiceRunner<ClientServiceType>();
            runner.Action = callback;
            runner.Owner = this;
            if (_browser != null)
            {
                ThreadHelper.StartThread(runner.Run);
            }
        }

        public bool IsConnected()
        {
            // Reads the field once, so the null test and IsVisible apply to the same instance even
            // if Disconnect clears the field in between.
            BridgeWebView browser = _browser;
            return browser != null && browser.IsVisible;
        }

        public BridgeWebView GetElement()
        {
            return _browser;
        }

        /// <summary>
        /// Registration is silently skipped when no browser is connected or the control is
        /// disposed.
        /// </summary>
        public void RegisterCommands<ServiceCommandsType>(ServiceCommandsType commands) where ServiceCommandsType : PluginCommands
        {
            if (_browser != null && !_disposed)
            {
                _browser.TryRegisterCommands<ServiceCommandsType>(commands);
            }
        }

        /// <summary>
        /// Dispatcher.Invoke runs the assignment synchronously on the control's dispatcher thread.
        /// Without a browser, the uri is only written to the error log and nothing throws.
        /// </summary>
        public void SetEndpoint(System.Uri uri)
        {
            SourceSetter setter = new SourceSetter();
            setter.Owner = this;
            setter.Source = uri;
            if (_browser != null)
            {
                Dispatcher.Invoke(new System.Action(setter.ApplySource));
                return;
            }
            FileLogger.Error(StringTable.qlt(-1170405243) + setter.Source + StringTable.qlt(-1170405126), null);
        }

        /// <summary>
        /// Does not rebuild the browser; it only moves keyboard focus to this control.
        /// </summary>
        public void Reconnect()
        {
            Focus();
        }

        /// <summary>
        /// Captures the control and the target uri, so the assignment can be handed to the
        /// dispatcher as a parameterless delegate.
        /// </summary>
        private sealed class SourceSetter
        {
            public BrowserHostControl Owner;

            public System.Uri Source;

            internal void ApplySource()
            {
                Owner._browser.Source = Source;
            }
        }

        private sealed partial class ServiceRunner<TService> where TService : Calbedex.Plugins.Core.Shared.Services.BaseClientService, new()
        {
            /// <summary>
            /// The caller's callback, stored here together with the owning control.
            /// </summary>
            public System.Action<TService> Action;

            public BrowserHostControl Owner;
        }

        /// <summary>
        /// Disposes any child that implements IDisposable, not just the browser. It is harmless on
        /// an empty grid and may be called repeatedly.
        /// </summary>
        public void Disconnect()
        {
            foreach (object child in HostGrid.Children)
            {
                System.IDisposable disposable = child as System.IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            HostGrid.Children.Clear();
            _browser = null;
        }

        /// <summary>
        /// Joins the base address, the entity id and the page, or a default page when page is null,
        /// using one separator string. System.Uri then throws if the joined text is not a valid
        /// absolute address.
        /// </summary>
        public void Navigate(EntityId entityId, string baseAddress, string page)
        {
            string address = JoinPath(new string[] { baseAddress, entityId.ToString(), page ?? StringTable.qlt(-1170405158) });
            SetEndpoint(new System.Uri(address));
        }

        /// <summary>
        /// Intentionally ignores the handle; GetHandle below always reports IntPtr.Zero.
        /// </summary>
        public void SetHandle(nint handle)
        {
        }

        public nint GetHandle()
        {
            return System.IntPtr.Zero;
        }

        private static string JoinPath(string[] parts)
        {
            return string.Join(StringTable.qlt(-1170371284), parts);
        }

        /// <summary>
        /// Runs its body only once. Exceptions from Changed handlers are swallowed so that
        /// Disconnect still runs. With disposing false, only the flag is set.
        /// </summary>
        protected virtual void ReleaseResources(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    try
                    {
                        Changed?.Invoke(this, System.EventArgs.Empty);
                    }
                    catch
                    {
                    }
                    Disconnect();
                }
                _disposed = true;
            }
        }

        /// <summary>
        /// Finalization is suppressed because ReleaseResources has already done all the cleanup.
        /// </summary>
        public void Dispose()
        {
            ReleaseResources(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
