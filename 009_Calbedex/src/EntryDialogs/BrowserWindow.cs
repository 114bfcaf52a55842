/*
 * A WPF window hosts a BridgeWebView inside hostGrid, takes its title, size limits and optional
 * native owner from GridSettings, and keeps a process-wide dispatcher exception hook while it
 * lives. Initialize builds the bridge, attaches it, hooks WebView2 failure events once the core
 * has initialised, and can navigate at once. Closing runs three handlers in the order they were
 * subscribed: OnWindowClosing may cancel, DisposeOnClose disposes when not cancelled, and
 * RaiseSessionEnded then notifies subscribers. When close approval is required, AllowClose must be
 * called before the window can close.
 */
using Calbedex.Plugins.Core.Shared.Services;
using Microsoft.Web.WebView2.Core;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;

namespace EntryDialogs
{
    public partial class BrowserWindow : Window, IPluginContext, IDisposable
    {
        // field
        private BridgeWebView webView;
        /// <summary>
        /// Set once by ReleaseResources; RegisterCommands checks it and does nothing after
        /// disposal.
        /// </summary>
        private bool isDisposed;
        /// <summary>
        /// Only read when requiresCloseApproval is true; AllowClose sets it and nothing resets it.
        /// </summary>
        private bool closeAllowed;
        /// <summary>
        /// Comes from settings.IsEnabled, and is false when settings is null, so such a window
        /// always closes freely.
        /// </summary>
        private readonly bool requiresCloseApproval;

        /// <summary>
        /// Taken from settings.Label and returned by GetName; it is separate from the Title shown
        /// on the window.
        /// </summary>
        protected readonly string windowTitle;

        // event
        public event EventHandler SessionEnded;

        /// <summary>Subscribes to SessionEnded.</summary>
        public void AddHandlerA(EventHandler handler) => SessionEnded += handler;

        /// <summary>Unsubscribes from SessionEnded.</summary>
        public void AddHandlerB(EventHandler handler) => SessionEnded -= handler;

        /// <summary>
        /// Logs only exceptions no other handler has marked handled. It leaves Handled unchanged,
        /// so the dispatcher's default handling still applies.
        /// </summary>
        private static void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs args)
        {
            if (args.Handled)
            {
                return;
            }
            FileLogger.Warn($"{sender}で予期しないエラーが発生しました", args.Exception);
        }

        /// <summary>
        /// With null settings the window gets a height of 200, a width of 400, no minimum size and
        /// unbounded maximums.
        /// </summary>
        public BrowserWindow(GridSettings settings)
        {
            var programType = CadSession.GetProgramType();
            // A program type whose text is blank gives an empty prefix in the title.
            var programName = (string.IsNullOrWhiteSpace(programType.ToString()) ? string.Empty : CadSession.GetProgramType().ToString());
            // A non-blank plugin version string "X" becomes "(X)"; a blank one adds nothing.
            var version = (!string.IsNullOrWhiteSpace(CadSession.GetPluginVersionString()) ? $"({CadSession.GetPluginVersionString()})" : string.Empty);
            windowTitle = settings?.Label ?? string.Empty;
            // Program name, version and Description are joined by a full-width space.
            base.Title = $"{programName}{version}　{settings?.Description ?? string.Empty}";
            base.Height = ((settings != null) ? settings.Rows : 200d);
            base.Width = ((settings != null) ? settings.Columns : 400d);
            base.MinHeight = ((settings != null) ? settings.Scale : 0.0d);
            base.MaxHeight = ((settings != null) ? settings.MinValue : double.PositiveInfinity);
            base.MinWidth = ((settings != null) ? settings.Offset : 0d);
            base.MaxWidth = ((settings != null) ? settings.MaxValue : double.PositiveInfinity);
            // A zero handle means no owner is set; SetHandle also ignores zero.
            if (settings != null && settings.Handle != IntPtr.Zero)
            {
                this.SetHandle(settings.Handle);
            }
            requiresCloseApproval = (settings != null) ? settings.IsEnabled : false;
            // Subscribed before DisposeOnClose, so the approval check can cancel the close before
            // anything is disposed.
            base.Closing += OnWindowClosing;
            base.Closing += DisposeOnClose;
            XamlLoader.LoadEmbeddedXaml(this, "");
            base.Icon = IconCatalog.GetIcon19();
            // Subscribed last, so it sees the final Cancel value and runs after DisposeOnClose has
            // disposed the window.
            base.Closing += RaiseSessionEnded;
            // The subscription is made on the window's dispatcher thread; ReleaseResources removes
            // it.
            base.Dispatcher.Invoke(delegate
            {
                Application.Current.DispatcherUnhandledException += OnDispatcherUnhandledException;
            });
        }

        public void OnWindowClosing(object sender, CancelEventArgs args)
        {
            // Cancels the close while approval is required and AllowClose has not yet been called.
            args.Cancel = !this.CanClose();
        }

        public bool CanClose()
        {
            if (!requiresCloseApproval)
            {
                return true;
            }
            return closeAllowed;
        }

        private void RaiseSessionEnded(object sender, CancelEventArgs args)
        {
            // A close cancelled by an earlier handler raises nothing.
            if (args.Cancel)
            {
                return;
            }
            // Exceptions from subscribers are discarded so that closing continues.
            try
            {
                SessionEnded?.Invoke(this, EventArgs.Empty);
            }
            catch
            {
            }
        }

        public string GetName()
        {
            return windowTitle;
        }

        public void AllowClose()
        {
            closeAllowed = true;
        }

        /// <summary>
        /// settings is dereferenced and must not be null. Its ErrorHandler and IsEnabled go to the
        /// bridge, and LogUri is the optional first page.
        /// </summary>
        public void Initialize(ServerTarget target, string address, LogSettings settings)
        {
            BridgeWebView bridge = new BridgeWebView(target, address, settings.ErrorHandler, settings.IsEnabled);
            AttachWebView(bridge);
            SubscribeWebViewEvents(bridge);
            if (settings.LogUri != null)
            {
                SetUri(settings.LogUri);
            }
        }

        private void SubscribeWebViewEvents(BridgeWebView bridge)
        {
            // Process handlers are attached only here because CoreWebView2 is null until
            // initialisation completes.
            bridge.CoreWebView2InitializationCompleted += delegate (object sender, CoreWebView2InitializationCompletedEventArgs args)
            {
                // On failure the error is logged and no process handlers are attached, so later
                // crashes go unobserved.
                if (!args.IsSuccess || bridge?.CoreWebView2 == null)
                {
                    FileLogger.Error("CoreWebViewの初期化に失敗しました", null);
                    return;
                }
                try
                {
                    bridge.CoreWebView2.ProcessFailed += OnProcessFailed;
                    CoreWebView2Environment environment = bridge.CoreWebView2.Environment;
                    environment.BrowserProcessExited += OnBrowserProcessExited;
                    FileLogger.Info($"WebView2 Runtime情報: Path={bridge.Source}", null);
                }
                catch
                {
                    FileLogger.Error($"WebView2 Runtime情報の取得に失敗しました: {bridge.Name}, Source: {bridge.Source}", null);
                }
            };
        }

        /// <summary>
        /// async void handler; every exception is swallowed so none reaches the WebView2 event
        /// source.
        /// </summary>
        private async void OnProcessFailed(object sender, CoreWebView2ProcessFailedEventArgs args)
        {
            try
            {
                // An unresponsive renderer is only logged, and the window stays open.
                if (args.ProcessFailedKind == CoreWebView2ProcessFailedKind.RenderProcessUnresponsive)
                {
                    FileLogger.Error("WebView2のレンダープロセスが応答しません", null);
                    return;
                }
                FileLogger.Error($"WebView2 ProcessFailed: ExitCode={args.ExitCode}, Kind={args.ProcessFailedKind}, Reason={args.Reason}, Description={args.ProcessDescription}", null);
                FileLogger.Error("WebView2の致命的なエラーが発生しました。アプリケーションを終了します。", null);
                // Other failure kinds dispose the web view, close the window, then show a message
                // box on the dispatcher.
                DisposeWebView();
                base.Close();
                if (base.Dispatcher != null)
                {
                    await base.Dispatcher.InvokeAsync(delegate
                    {
                        MessageBoxService.QueryResult(MessageCatalog.MessageTemplate007.ToText(), MessageCatalog.MessageTemplate006.ToText(), MessageButtons.OK, MessageIcon.Asterisk);
                    });
                }
            }
            catch
            {
            }
        }

        private static void OnBrowserProcessExited(object sender, CoreWebView2BrowserProcessExitedEventArgs args)
        {
            try
            {
                // A normal browser exit is ignored; any other kind is logged.
                if (args.BrowserProcessExitKind == CoreWebView2BrowserProcessExitKind.Normal)
                {
                    return;
                }
                FileLogger.Error($"WebView2 BrowserProcessExited: Kind={args.BrowserProcessExitKind}", null);
            }
            catch
            {
            }
        }

        public void AttachWebView(BridgeWebView bridge)
        {
            // Any previous web view and every hostGrid child are disposed first, so only one
            // bridge is hosted.
            DisposeWebView();
            webView = bridge;
            // webView is assigned either way; the bridge joins hostGrid only when WarnIfNotNull
            // returns true.
            if (ValidationHelpers.WarnIfNotNull(bridge, "webView"))
            {
                hostGrid.Children.Add(bridge);
            }
        }

        public bool IsRunning()
        {
            if (webView == null)
            {
                return false;
            }
            // Reports the control's visibility, and false once DisposeWebView has cleared webView.
            return webView.IsVisible;
        }

        /// <summary>
        /// Does nothing without a web view. The wait on GetServiceAsync's Result happens inside the
        /// delegate handed to ThreadHelper.StartThread, not in the caller.
        /// </summary>
        public void UseService<ClientServiceType>(Action<ClientServiceType> action) where ClientServiceType : BaseClientService, new()
        {
            if (this.webView != null)
            {
                ThreadHelper.StartThread(delegate ()
                {
                    action(this.webView!.GetServiceAsync<ClientServiceType>().Result);
                });
            }
        }

        public BridgeWebView GetWebView()
        {
            return webView;
        }

        public void RegisterCommands<ServiceCommandsType>(ServiceCommandsType commands) where ServiceCommandsType : PluginCommands
        {
            // Silently ignored when no web view exists or after disposal.
            if (webView != null && !isDisposed)
            {
                webView.TryRegisterCommands(commands);
            }
        }

        public void SetUri(Uri uri)
        {
            if (webView != null)
            {
                // Source is set through Dispatcher.Invoke, so callers on other threads block until
                // navigation starts on the UI thread.
                base.Dispatcher.Invoke(delegate ()
                {
                    webView.Source = uri;
                });
                return;
            }
            // Without a web view the request is only logged.
            FileLogger.Error($"WebView が存在しないため URL ({uri}) の表示に失敗しました", null);
        }

        public void Reset()
        {
            base.Focus();
        }

        public void DisposeWebView()
        {
            // Disposes every disposable child, then the web view through its HwndHost base.
            foreach (var child in hostGrid.Children)
            {
                (child as IDisposable)?.Dispose();
            }
            ((HwndHost)webView)?.Dispose();
            hostGrid.Children.Clear();
            // After this, IsRunning returns false, UseService does nothing, and SetUri only logs.
            webView = null;
        }

        public virtual void DisposeOnClose(object sender, CancelEventArgs args)
        {
            if (args.Cancel)
            {
                return;
            }
            // Unsubscribes itself so a later Closing event cannot reach Dispose again.
            base.Closing -= DisposeOnClose;
            Dispose();
        }

        public virtual void NavigateToAddress(string address)
        {
            // new Uri throws UriFormatException for a relative or malformed address.
            SetUri(new Uri(address));
        }

        public virtual void NavigateWithPath(string address, string query, string path)
        {
            string target = JoinPathSegments(new string[]
            {
                address,
                path,
                query
            });
            // Unlike SetUri, a missing web view is not logged here.
            if (webView != null)
            {
                base.Dispatcher.Invoke(delegate ()
                {
                    webView.Source = new Uri(target);
                });
            }
        }

        private void AttachOwner(IntPtr handle)
        {
            try
            {
                // An invalid handle is only logged; the owner is set only before the window has
                // loaded.
                if (!WindowHandleHelper.IsWindow(handle))
                {
                    FileLogger.Warn($"親ウィンドウが見つかりません。({this})", null);
                }
                else if (!base.IsLoaded)
                {
                    new WindowInteropHelper(this).Owner = handle;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so construction continues without an owner.
                FileLogger.Error("親ウィンドウ設定エラー: " + ex.Message, ex);
            }
        }

        public void SetHandle(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
            {
                return;
            }
            Dispatcher dispatcher = base.Dispatcher;
            // Off the UI thread the call is marshalled with Invoke, unless the dispatcher is
            // shutting down, in which case it is silently dropped.
            if ((dispatcher == null || !dispatcher.CheckAccess()))
            {
                if (base.Dispatcher != null && (!base.Dispatcher.HasShutdownStarted && !base.Dispatcher.HasShutdownFinished))
                {
                    base.Dispatcher.Invoke(delegate ()
                    {
                        this.AttachOwner(handle);
                    });
                    return;
                }
                return;
            }
            else
            {
                AttachOwner(handle);
            }
        }

        public IntPtr GetHandle()
        {
            IntPtr result;
            Dispatcher dispatcher = base.Dispatcher;
            // Callers off the UI thread get IntPtr.Zero instead of an exception.
            if ((dispatcher == null || !dispatcher.CheckAccess()))
            {
                result = IntPtr.Zero;
            }
            else
            {
                try
                {
                    // Before the window has been shown, WindowInteropHelper.Handle is IntPtr.Zero.
                    result = new WindowInteropHelper(this).Handle;
                }
                catch (Exception ex)
                {
                    FileLogger.Error("親ウィンドウの取得に失敗しました", ex);
                    result = IntPtr.Zero;
                }
            }
            return result;
        }

        /// <summary>
        /// The segments are joined with '/' in the given order after trimming their outer
        /// slashes, so ("a", "b", "c") gives "a/b/c".
        /// </summary>
        protected static string JoinPathSegments(string[] segments) =>
            string.Join("/", Array.ConvertAll(segments, s => (s ?? string.Empty).Trim('/')));

        /// <summary>
        /// This is idempotent through isDisposed. Handlers are detached before DisposeWebView, because
        /// DisposeWebView sets webView to null and the CoreWebView2 would then be out of reach.
        /// </summary>
        protected virtual void ReleaseResources(bool disposing)
        {
            if (isDisposed)
            {
                return;
            }
            // With disposing false nothing is released, but the instance is still marked disposed.
            if (disposing)
            {
                if (webView?.CoreWebView2 != null)
                {
                    webView.CoreWebView2.ProcessFailed -= OnProcessFailed;
                    CoreWebView2Environment environment = webView.CoreWebView2.Environment;
                    environment.BrowserProcessExited -= OnBrowserProcessExited;
                }
                DisposeWebView();
                // Application.Current can be null, for example during shutdown, so the
                // unsubscription is skipped then.
                if (Application.Current != null)
                {
                    Application current = Application.Current;
                    current.DispatcherUnhandledException -= OnDispatcherUnhandledException;
                }
            }
            isDisposed = true;
        }

        public void Dispose()
        {
            // Runs the full release path; a second call returns early through isDisposed.
            this.ReleaseResources(true);
            GC.SuppressFinalize(this);
        }
    }
}
