#pragma warning disable CS1591

namespace App.WebView {
    
    
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public partial class WebViewWindow : global::System.Windows.Window, global::IClientSession, global::System.IDisposable
    {
        private global::BridgeWebView webView;
        
        private bool disposed;
        
        private bool closeAllowed;
        
        private readonly bool closeGuardEnabled;
        
        protected readonly string sourceUrl;
        
        public event global::System.EventHandler CloseConfirmed;
        
        public WebViewWindow(global::GridSettings options)
        {
            var cadProgram = global::CadSession.GetProgramType();
            string cadText;
            if (string.IsNullOrWhiteSpace(cadProgram.ToString()))
            {
                cadText = string.Empty;
            }
            else
            {
                var currentProgram = global::CadSession.GetProgramType();
                cadText = currentProgram.ToString();
            }
            string cad = cadText;
            string versionText;
            if (!string.IsNullOrWhiteSpace(global::CadSession.GetPluginVersionString()))
            {
                versionText = (" (Rev" 
                            + (global::CadSession.GetPluginVersionString() + ")"));
            }
            else
            {
                versionText = string.Empty;
            }
            string pluginName = versionText;
            this.sourceUrl = options?.Label;
            this.Title = string.Concat(new string[] {
                        "Calbedex Plugin (",
                        cad,
                        "/",
                        pluginName,
                        ") - ModelName: ",
                        options?.Description});
            this.Height = options?.Rows ?? 200;
            this.Width = options?.Columns ?? 400;
            this.MinHeight = options?.Scale ?? 0;
            this.MaxHeight = options?.MinValue ?? double.PositiveInfinity;
            this.MinWidth = options?.Offset ?? 0;
            this.MaxWidth = options?.MaxValue ?? double.PositiveInfinity;
            if (((options != null) 
                        && (options.Handle != global::System.IntPtr.Zero)))
            {
                this.SetHandle(options.Handle);
            }
            closeGuardEnabled = options?.IsEnabled ?? false;
            this.Closing += new global::System.ComponentModel.CancelEventHandler(this.HandleClosing);
            this.Closing += new global::System.ComponentModel.CancelEventHandler(this.DisposeOnClosed);
            global::XamlLoader.LoadEmbeddedXaml(this, "aayl/generated/shared/ui/CalbedexWebviewWindow.xaml");
            this.Icon = global::IconCatalog.GetIcon15();
            this.Closing += new global::System.ComponentModel.CancelEventHandler(this.RaiseCloseConfirmed);
            this.Dispatcher.UnhandledException += new global::System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(OnDispatcherUnhandledException);
        }
        
        private static void OnDispatcherUnhandledException(object sender, global::System.Windows.Threading.DispatcherUnhandledExceptionEventArgs args)
        {
            global::System.Windows.Threading.DispatcherUnhandledExceptionEventArgs eventArgs = args;
            if (((eventArgs.Handled == true) 
                        == false))
            {
                global::Logger.LogWarning(string.Format("[ Unhandled exception in WebviewWindow Dispatcher ({0}) ]", sender), eventArgs.Exception);
            }
        }
        
        public void HandleClosing(object sender, global::System.ComponentModel.CancelEventArgs args)
        {
            global::System.ComponentModel.CancelEventArgs eventArgs = args;
            eventArgs.Cancel = ((this.IsCloseAllowed() == true) 
                        == false);
        }
        
        public bool IsCloseAllowed()
        {
            if (((this.closeGuardEnabled == false) 
                        == false))
            {
                return this.closeAllowed;
            }
            return true;
        }
        
        private void RaiseCloseConfirmed(object sender, global::System.ComponentModel.CancelEventArgs args)
        {
            global::System.ComponentModel.CancelEventArgs eventArgs = args;
            if ((eventArgs.Cancel == false))
            {
                try
                {
                    if ((this.CloseConfirmed != null))
                    {
                        this.CloseConfirmed(this, global::System.EventArgs.Empty);
                    }
                }
                catch
                {
                }
            }
        }
        
        public string GetToken()
        {
            return this.sourceUrl;
        }
        
        public void MarkAllowClose()
        {
            this.closeAllowed = true;
        }
        
        public void Connect(global::ServerTarget kind, string name, global::CallbackOptions options)
        {
            global::BridgeWebView host = new global::BridgeWebView(kind, name, options.ErrorCallback, options.IsEnabled);
            this.AddWebView(host);
            this.HookInitialization(host);
            if ((options.TargetUri != null))
            {
                this.SetEndpoint(options.TargetUri);
            }
        }
        
        private void HookInitialization(global::BridgeWebView webViewControl)
        {
            webViewControl.CoreWebView2InitializationCompleted += delegate(object sender, global::Microsoft.Web.WebView2.Core.CoreWebView2InitializationCompletedEventArgs args)
            {
                if ((args.IsSuccess == false))
                {
                    global::Logger.LogError("WebView failed to initialize.", null);
                    return;
                }
                global::Microsoft.Web.WebView2.Core.CoreWebView2 core = webViewControl?.CoreWebView2;
                if ((core == null))
                {
                    global::Logger.LogError("WebView failed to initialize.", null);
                    return;
                }
                try
                {
                    webViewControl.CoreWebView2.ProcessFailed += new global::System.EventHandler<global::Microsoft.Web.WebView2.Core.CoreWebView2ProcessFailedEventArgs>(this.OnProcessFailed);
                    webViewControl.CoreWebView2.Environment.BrowserProcessExited += new global::System.EventHandler<global::Microsoft.Web.WebView2.Core.CoreWebView2BrowserProcessExitedEventArgs>(OnBrowserProcessExited);
                    global::Logger.LogInfo(string.Format("[ Init webview with BrowserPath source: {0} ]", webViewControl.Source), null);
                }
                catch
                {
                    global::Logger.LogError(string.Format("[ Webview not vaild ({0}) ]: {1} ]", webViewControl.Name, webViewControl.Source), null);
                }
            };
        }
        
        private async void OnProcessFailed(object sender, global::Microsoft.Web.WebView2.Core.CoreWebView2ProcessFailedEventArgs args)
        {
            try
            {
                if ((global::Microsoft.Web.WebView2.Core.CoreWebView2ProcessFailedKind.RenderProcessUnresponsive 
                            != args.ProcessFailedKind))
                {
                    global::Logger.LogError(string.Format(@"
[ Whoopsie how embarrassing... it seems the webview failed internaly?! ]
  ExitCoded: {0}
  ProcessFailedKind: {1}
  Reason: {2}
  ProcessDescription: {3}
", new object[] {
                                    args.ExitCode,
                                    args.ProcessFailedKind,
                                    args.Reason,
                                    args.ProcessDescription}), null);
                    global::Logger.LogError("[ The window is recoverable but its better to restart the Revit client ]", null);
                    this.Disconnect();
                    this.Close();
                    if ((this.Dispatcher != null))
                    {
                        await this.Dispatcher.InvokeAsync(delegate()
                        {
                            global::MessageBoxService.QueryResult(global::MessageCatalog.MessageTemplate007.ToText(), global::MessageCatalog.MessageTemplate006.ToText(), global::MessageButtons.OK, global::MessageIcon.Asterisk);
                        });
                    }
                }
                else
                {
                    global::Logger.LogError("[ WebView was closed because the WebView data/file are locked by another app/plugin ]", null);
                }
            }
            catch
            {
            }
        }
        
        private static void OnBrowserProcessExited(object sender, global::Microsoft.Web.WebView2.Core.CoreWebView2BrowserProcessExitedEventArgs args)
        {
            try
            {
                global::Microsoft.Web.WebView2.Core.CoreWebView2BrowserProcessExitedEventArgs eventArgs = args;
                if ((eventArgs.BrowserProcessExitKind != global::Microsoft.Web.WebView2.Core.CoreWebView2BrowserProcessExitKind.Normal))
                {
                    global::Logger.LogError(string.Format("Webview2 BrowserProcessExited: FAILED {0})", eventArgs.BrowserProcessExitKind), null);
                }
            }
            catch
            {
            }
        }
        
        protected void AddWebView(global::BridgeWebView host)
        {
            this.Disconnect();
            this.webView = host;
            if ((global::ConditionRules.LogIfNotNull(host, "aayl/generated/shared/ui/CalbedexWebviewWindow.xaml") == true))
            {
                this.rootGrid.Children.Add(host);
            }
        }
        
        public bool IsConnected()
        {
            if (((this.webView != null) 
                        && (this.webView.IsVisible == true)))
            {
                return this.IsVisible;
            }
            return false;
        }
        
        public void GetService<ClientServiceType>(global::System.Action<ClientServiceType> action) where ClientServiceType : global::Calbedex.Plugins.Core.Shared.Services.BaseClientService, new()
        {
            ClientServiceClosure<ClientServiceType> closure = new ClientServiceClosure<ClientServiceType>();
            closure.action = action;
            closure.owner = this;
            if ((this.webView != null))
            {
                global::ThreadHelper.StartThread(new global::System.Action(closure.InvokeService));
            }
        }
        
        public global::BridgeWebView GetWebView()
        {
            return this.webView;
        }
        
        public void RegisterCommands<ServiceCommandsType>(ServiceCommandsType command) where ServiceCommandsType : global::PluginCommands
        {
            if (((this.webView != null) 
                        && (this.disposed == false)))
            {
                this.webView.TryRegisterCommands<ServiceCommandsType>(command);
            }
        }
        
        public void SetEndpoint(global::System.Uri target)
        {
            if ((this.webView != null))
            {
                this.Dispatcher.Invoke(delegate()
                {
                    this.webView.Source = target;
                });
            }
            else
            {
                global::Logger.LogError(string.Format("[ Not ready yet, - Pending WebView2.Source: {0} ]", target), null);
            }
        }
        
        public void Reconnect()
        {
            _ = this.Focus();
        }
        
        public void Disconnect()
        {
            foreach (object item in this.rootGrid.Children)
            {
                global::System.IDisposable disposable;
                disposable = (item as global::System.IDisposable);
                if ((disposable != null))
                {
                    disposable.Dispose();
                }
            }
            global::System.Windows.Interop.HwndHost host;
            host = this.webView;
            if ((host != null))
            {
                host.Dispose();
            }
            this.rootGrid.Children.Clear();
            this.webView = null;
        }
        
        public virtual void DisposeOnClosed(object sender, global::System.ComponentModel.CancelEventArgs args)
        {
            if ((args.Cancel == false))
            {
                this.Closing -= new global::System.ComponentModel.CancelEventHandler(this.DisposeOnClosed);
                this.Dispose();
            }
        }
        
        public virtual void NavigateToUrl(string url)
        {
            this.SetEndpoint(new global::System.Uri(url));
        }
        
        public virtual void NavigateToParts(string first, string second, string third)
        {
            string url = this.JoinParts(new string[] {
                        first,
                        third,
                        second});
            if ((this.webView != null))
            {
                this.Dispatcher.Invoke(delegate()
                {
                    this.webView.Source = new global::System.Uri(url);
                });
            }
        }
        
        private void ApplyOwnerHandle(global::System.IntPtr handle)
        {
            try
            {
                if ((global::WindowHandleHelper.IsWindow(handle) == false))
                {
                    global::Logger.LogWarning(string.Format("VallaVex.dll (V{0}) - Cannot set null IntPtr handle for the WebView WindowDialog", this), null);
                    return;
                }
                if ((this.IsLoaded == false))
                {
                    global::System.Windows.Interop.WindowInteropHelper helper = new global::System.Windows.Interop.WindowInteropHelper(this);
                    helper.Owner = handle;
                }
            }
            catch (global::System.Exception ex)
            {
                global::Logger.LogError("[ Could not set WindowInterOpHelper for CalbedexWebViewWindow Handle ]: " + ex.Message, ex);
            }
        }
        
        public void SetHandle(global::System.IntPtr handle)
        {
            if ((handle == global::System.IntPtr.Zero))
            {
                return;
            }
            if ((((bool?)(this.Dispatcher?.CheckAccess())) == true))
            {
                this.ApplyOwnerHandle(handle);
                return;
            }
            if (((this.Dispatcher != null) 
                        && ((this.Dispatcher.HasShutdownStarted == false) 
                        && (this.Dispatcher.HasShutdownFinished == false))))
            {
                this.Dispatcher.Invoke(delegate()
                {
                    this.ApplyOwnerHandle(handle);
                });
            }
        }
        
        public global::System.IntPtr GetHandle()
        {
            if (((this.Dispatcher == null) 
                        || (this.Dispatcher.CheckAccess() == false)))
            {
                return global::System.IntPtr.Zero;
            }
            try
            {
                global::System.Windows.Interop.WindowInteropHelper helper = new global::System.Windows.Interop.WindowInteropHelper(this);
                return helper.Handle;
            }
            catch (global::System.Exception ex)
            {
                global::Logger.LogError("[ Could not get WindowInterOpHelper Handle ]", ex);
                return global::System.IntPtr.Zero;
            }
        }
        
        protected string JoinParts(string[] parts)
        {
            global::System.Collections.Generic.IEnumerable<string> values = parts;
            return string.Join("?", values);
        }
        
        protected virtual void Dispose(bool disposing)
        {
            if ((this.disposed == true))
            {
                return;
            }
            if ((disposing == true))
            {
                if (((this.webView != null) 
                            && (this.webView.CoreWebView2 != null)))
                {
                    this.webView.CoreWebView2.ProcessFailed -= new global::System.EventHandler<global::Microsoft.Web.WebView2.Core.CoreWebView2ProcessFailedEventArgs>(this.OnProcessFailed);
                    this.webView.CoreWebView2.Environment.BrowserProcessExited -= new global::System.EventHandler<global::Microsoft.Web.WebView2.Core.CoreWebView2BrowserProcessExitedEventArgs>(OnBrowserProcessExited);
                }
                this.Disconnect();
                if ((global::System.Windows.Application.Current != null))
                {
                    global::System.Windows.Application.Current.DispatcherUnhandledException -= new global::System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(OnDispatcherUnhandledException);
                }
                this.Dispatcher.UnhandledException -= new global::System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(OnDispatcherUnhandledException);
            }
            this.disposed = true;
        }
        
        public void Dispose()
        {
            this.Dispose(true);
            global::System.GC.SuppressFinalize(this);
        }
        
        private sealed partial class ClientServiceClosure<T> where T : global::Calbedex.Plugins.Core.Shared.Services.BaseClientService, new()
        {
            public global::System.Action<T> action;
            
            public global::App.WebView.WebViewWindow owner;
        }
    }
}

#pragma warning restore CS1591
