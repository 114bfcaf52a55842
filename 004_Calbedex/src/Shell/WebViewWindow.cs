/*
 * Hosts a browser control in a WPF window that acts as a client session. The constructor sizes and
 * titles the window from an optional GridSettings, which can be null, and wires the Closing
 * handlers. Connect creates the control and installs it through SetWebView, and Disconnect tears
 * it down. Closing runs in a fixed order: a close-approval check, then disposal, then the
 * ShuttingDown event. Members that touch the control are reached from several threads, so they
 * check webView for null and marshal onto the window's Dispatcher.
 */
using Calbedex.Plugins.Core.Shared.Services;
using Microsoft.Web.WebView2.Core;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;

namespace Shell
{
    /// <summary>
    /// Interaction logic for WebViewWindow.xaml
    /// </summary>
    public partial class WebViewWindow : Window, IClientSession, IDisposable
    {
        /// <summary>
        /// Current browser control; null before Connect and after Disconnect, so every user checks
        /// it first.
        /// </summary>
        private BridgeWebView webView;

        /// <summary>
        /// Set once by ReleaseResources so that repeated Dispose calls do nothing.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// Set by ApproveClose; only matters when requiresCloseApproval is true.
        /// </summary>
        private bool closeApproved;
        private readonly bool requiresCloseApproval;

        /// <summary>
        /// Label taken from the settings, or empty; GetToken returns it.
        /// </summary>
        protected readonly string hostName;

        public event EventHandler? ShuttingDown;

        public WebViewWindow(GridSettings e)
        {
            // A blank program-type name becomes an empty string in the title.
            string appName = string.IsNullOrWhiteSpace(CadSession.GetProgramType().ToString()) ? string.Empty : CadSession.GetProgramType().ToString();
            // The version and its surrounding text appear only when the version string is not
            // blank; otherwise the whole piece is empty.
            string version = string.IsNullOrWhiteSpace(CadSession.GetPluginVersionString()) ? string.Empty : (StringTable.qlt(-1170404657) + CadSession.GetPluginVersionString() + StringTable.qlt(-1170372074));
            this.hostName = e?.Label ?? string.Empty;
            base.Title = StringTable.qlt(-1170404665) + appName + StringTable.qlt(-1170404646) + version + StringTable.qlt(-1170372156) + (e?.Description ?? string.Empty);
            // With null settings the window is 200 high and 400 wide, with no minimum and an
            // unbounded maximum.
            base.Height = e?.Rows ?? 200.0;
            base.Width = e?.Columns ?? 400.0;
            base.MinHeight = e?.Scale ?? 0.0;
            base.MaxHeight = e?.MinValue ?? double.PositiveInfinity;
            base.MinWidth = e?.Offset ?? 0.0;
            base.MaxWidth = e?.MaxValue ?? double.PositiveInfinity;
            if (e != null && e.Handle != System.IntPtr.Zero)
            {
                this.SetHandle(e.Handle);
            }

            // With null settings no approval is needed, so the window closes freely.
            this.requiresCloseApproval = e?.IsEnabled ?? false;
            // WPF runs Closing handlers in subscription order, so the approval check sets Cancel
            // before OnClosingDispose and OnClosingNotify read it, and disposal happens before
            // ShuttingDown is raised.
            base.Closing += this.OnWindowClosing;
            base.Closing += this.OnClosingDispose;
            XamlLoader.LoadEmbeddedXaml(this, StringTable.qlt(-1170404053));
            base.Icon = IconCatalog.GetIcon19();
            base.Closing += this.OnClosingNotify;
            // Each window adds this static handler; ReleaseResources removes it again on dispose.
            base.Dispatcher.Invoke(delegate
            {
                global::System.Windows.Application.Current.DispatcherUnhandledException += OnDispatcherUnhandledException;
            });
        }

        private static void OnDispatcherUnhandledException(object e, DispatcherUnhandledExceptionEventArgs o)
        {
            // Only exceptions no one has handled are logged; Handled is left unchanged, so WPF's
            // normal handling still follows.
            if (!o.Handled)
            {
                FileLogger.Warn(StringTable.qlt(-1170404038) + e + StringTable.qlt(-1170363537), o.Exception);
            }
        }

        /// <summary>
        /// Cancels the close unless CanClose allows it, which blocks both user closes and the Close
        /// call in OnProcessFailed.
        /// </summary>
        public void OnWindowClosing(object e, CancelEventArgs o)
        {
            o.Cancel = !this.CanClose();
        }

        public bool CanClose()
        {
            // For example, with approval required and ApproveClose not yet called, this returns
            // false and the close is cancelled.
            return !this.requiresCloseApproval || this.closeApproved;
        }

        /// <summary>
        /// Skips the event when an earlier handler cancelled the close; exceptions from subscribers
        /// are swallowed so they cannot stop the window closing.
        /// </summary>
        private void OnClosingNotify(object e, CancelEventArgs o)
        {
            if (o.Cancel)
            {
                return;
            }

            try
            {
                this.ShuttingDown?.Invoke(this, EventArgs.Empty);
            }
            catch
            {
            }
        }

        public string GetToken()
        {
            return this.hostName;
        }

        public void ApproveClose()
        {
            this.closeApproved = true;
        }

        /// <summary>
        /// SetWebView first disposes any previous control. The initialization handler is attached
        /// before navigation so that a completed initialization is not missed, and navigation
        /// happens only when a target URI is given.
        /// </summary>
        public void Connect(ServerTarget e, string o, CallbackOptions @as)
        {
            BridgeWebView browserControl = new BridgeWebView(e, o, @as.ErrorCallback, @as.IsEnabled);
            this.SetWebView(browserControl);
            this.AttachInitializationHandler(browserControl);
            if (@as.TargetUri != null)
            {
                this.SetEndpoint(@as.TargetUri);
            }
        }

        private void AttachInitializationHandler(BridgeWebView e)
        {
            e.CoreWebView2InitializationCompleted += delegate (object _, CoreWebView2InitializationCompletedEventArgs args)
            {
                // On failed initialization the crash handlers are never attached, so later process
                // failures go unnoticed.
                if (!args.IsSuccess || e?.CoreWebView2 == null)
                {
                    FileLogger.Error(StringTable.qlt(-1170404591), null);
                    return;
                }

                try
                {
                    e.CoreWebView2.ProcessFailed += this.OnProcessFailed;
                    e.CoreWebView2.Environment.BrowserProcessExited += OnBrowserProcessExited;
                    FileLogger.Info(StringTable.qlt(-1170404422) + e.Source + StringTable.qlt(-1170350895), null);
                }
                catch
                {
                    FileLogger.Error(StringTable.qlt(-1170404363) + e.Name + StringTable.qlt(-1170359282) + e.Source, null);
                }
            };
        }

        /// <summary>
        /// An unresponsive renderer is only logged. Any other failure logs the details, drops the
        /// control, tries to close the window and then shows a message box on the UI thread. The
        /// method is async void, so every exception is swallowed here.
        /// </summary>
        private async void OnProcessFailed(object e, CoreWebView2ProcessFailedEventArgs o)
        {
            try
            {
                if (o.ProcessFailedKind == CoreWebView2ProcessFailedKind.RenderProcessUnresponsive)
                {
                    FileLogger.Error(StringTable.qlt(-1170404804), null);
                    return;
                }

                FileLogger.Error(StringTable.qlt(-1170404754) + o.ExitCode + StringTable.qlt(-1170404770) + o.ProcessFailedKind + StringTable.qlt(-1170404697) + o.Reason + StringTable.qlt(-1170404682) + o.ProcessDescription + StringTable.qlt(-1170363537), null);
                FileLogger.Error(StringTable.qlt(-1170404720), null);
                // Disconnect runs before Close, so the control is gone even if the close is
                // cancelled for lack of approval.
                this.Disconnect();
                this.Close();
                if (this.Dispatcher != null)
                {
                    await this.Dispatcher.InvokeAsync(delegate
                    {
                        MessageBoxService.QueryResult(MessageCatalog.MessageTemplate007.ToText(), MessageCatalog.MessageTemplate006.ToText(), MessageButtons.OK, MessageIcon.Asterisk);
                    });
                }
            }
            catch
            {
            }
        }

        private static void OnBrowserProcessExited(object e, CoreWebView2BrowserProcessExitedEventArgs o)
        {
            try
            {
                // Only abnormal browser exits are logged.
                if (o.BrowserProcessExitKind != CoreWebView2BrowserProcessExitKind.Normal)
                {
                    FileLogger.Error(StringTable.qlt(-1170403996) + o.BrowserProcessExitKind + StringTable.qlt(-1170363537), null);
                }
            }
            catch
            {
            }
        }

        public void SetWebView(BridgeWebView e)
        {
            // Clears the grid and disposes the old control before the new one is stored.
            this.Disconnect();
            this.webView = e;
            // The control is added to the grid only when ValidationHelpers.WarnIfNotNull returns
            // true for it; the field is set either way.
            if (ValidationHelpers.WarnIfNotNull(e, StringTable.qlt(-1170403924)))
            {
                this.rootGrid.Children.Add(e);
            }
        }

        public bool IsConnected()
        {
            // A control that exists but is hidden counts as not connected.
            return this.webView != null && this.webView.IsVisible;
        }

        public void GetService<ClientServiceType>(global::System.Action<ClientServiceType>? e) where ClientServiceType : BaseClientService, new()
        {
            if (this.webView == null)
            {
                return;
            }

            // webView is checked again inside the delegate because Disconnect may clear it before
            // the delegate runs.
            ThreadHelper.StartThread(delegate
            {
                if (this.webView != null)
                {
                    this.webView.UseService<ClientServiceType>(e);
                }
            });
        }

        public BridgeWebView GetWebView()
        {
            return this.webView;
        }

        public void RegisterCommands<ServiceCommandsType>(ServiceCommandsType e) where ServiceCommandsType : PluginCommands
        {
            // Registration is skipped after disposal, even if a control is somehow still set.
            if (this.webView != null && !this.disposed)
            {
                this.webView.TryRegisterCommands(e);
            }
        }

        public void SetEndpoint(Uri e)
        {
            if (this.webView != null)
            {
                // Source is set through the Dispatcher so callers on other threads can navigate.
                base.Dispatcher.Invoke(delegate
                {
                    this.webView.Source = e;
                });
            }
            else
            {
                FileLogger.Error(StringTable.qlt(-1170405243) + e + StringTable.qlt(-1170405126), null);
            }
        }

        public void Reconnect()
        {
            // Only gives the window focus; the control is not rebuilt.
            Focus();
        }

        public void Disconnect()
        {
            // Every disposable grid child is disposed, then the control itself, before the grid is
            // emptied and the field cleared.
            foreach (object child in this.rootGrid.Children)
            {
                (child as IDisposable)?.Dispose();
            }

            this.webView?.Dispose();
            this.rootGrid.Children.Clear();
            this.webView = null;
        }

        public virtual void OnClosingDispose(object sender, CancelEventArgs args)
        {
            if (args.Cancel)
            {
                return;
            }

            // Unsubscribes itself so a second Closing does not call Dispose again.
            base.Closing -= this.OnClosingDispose;
            this.Dispose();
        }

        public virtual void NavigateToAddress(string url)
        {
            this.SetEndpoint(new global::System.Uri(url));
        }

        public virtual void NavigateToRoute(string route, string? displayName, string? extraData)
        {
            // Parts are joined in the order route, extraData, displayName; null parts become empty
            // text in string.Join. A string that is not a valid absolute URI makes the Uri
            // constructor throw inside the Dispatcher call.
            string url = JoinArguments(new string[3] { route, extraData, displayName });
            // Unlike SetEndpoint, nothing is logged when there is no control.
            if (this.webView != null)
            {
                this.Dispatcher.Invoke(delegate
                {
                    this.webView.Source = new global::System.Uri(url);
                });
            }
        }

        private void AssignOwner(nint e)
        {
            try
            {
                if (!WindowHandleHelper.IsWindow(e))
                {
                    FileLogger.Warn(StringTable.qlt(-1170403966) + this + StringTable.qlt(-1170403868), null);
                    return;
                }

                // An owner is assigned only before the window has loaded; after that the call does
                // nothing.
                if (!this.IsLoaded)
                {
                    new WindowInteropHelper(this).Owner = e;
                }
            }
            catch (Exception ex)
            {
                FileLogger.Error(StringTable.qlt(-1170403883) + ex.Message, ex);
            }
        }

        public void SetHandle(nint e)
        {
            if (e != System.IntPtr.Zero)
            {
                // Off the UI thread the call is marshalled, but it is silently dropped once the
                // Dispatcher has begun shutting down.
                if (!(base.Dispatcher?.CheckAccess() ?? false))
                {
                    if (base.Dispatcher != null && !base.Dispatcher.HasShutdownStarted && !base.Dispatcher.HasShutdownFinished)
                    {
                        base.Dispatcher.Invoke(delegate
                        {
                            this.AssignOwner(e);
                        });
                    }
                    return;
                }

                this.AssignOwner(e);
            }
        }

        public nint GetHandle()
        {
            // Returns zero when called off the UI thread; WindowInteropHelper also gives zero
            // before the window has a native handle.
            if (base.Dispatcher == null || !base.Dispatcher.CheckAccess())
            {
                return System.IntPtr.Zero;
            }

            try
            {
                return new WindowInteropHelper(this).Handle;
            }
            catch (Exception ex)
            {
                FileLogger.Error(StringTable.qlt(-1170404321), ex);
                return System.IntPtr.Zero;
            }
        }

        protected static string JoinArguments(string[] e)
        {
            return string.Join(StringTable.qlt(-1170371284), e);
        }

        protected virtual void ReleaseResources(bool disposing)
        {
            if (this.disposed)
            {
                return;
            }

            if (disposing)
            {
                // The process handlers are removed before Disconnect, because Disconnect sets
                // webView to null and the CoreWebView2 could no longer be reached.
                if (this.webView?.CoreWebView2 != null)
                {
                    this.webView.CoreWebView2.ProcessFailed -= this.OnProcessFailed;
                    this.webView.CoreWebView2.Environment.BrowserProcessExited -= OnBrowserProcessExited;
                }

                this.Disconnect();
                if (global::System.Windows.Application.Current != null)
                {
                    global::System.Windows.Application.Current.DispatcherUnhandledException -= OnDispatcherUnhandledException;
                }
            }

            // Marked disposed even when disposing is false, so managed cleanup is never tried
            // later.
            this.disposed = true;
        }

        public void Dispose()
        {
            this.ReleaseResources(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
