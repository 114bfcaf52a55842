/*
 * A fixed 500×200 borderless window that shows progress text and closes itself once work starts.
 * The owner handle passed to the constructor decides whether it centers on the owner or on the
 * screen. Status text, visibility and close requests may arrive from any thread. Each is first
 * checked by CanShow and, when the caller is off the UI thread, queued with BeginInvoke at
 * background priority. OnClosed sets _closed, which turns later requests into no-ops, and Dispose
 * closes the window by going through OnStarted.
 */
namespace c {
    using System;
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Threading;

    public sealed partial class LoadingWindow : Window, IAnnotationSession, IDisposable {

        private bool _disposed;

        private bool _closed;

        /// <summary>
        /// This flag is set only when SetOwner actually applied a handle. The constructor reads it
        /// right after AttachOwner to pick the startup location.
        /// </summary>
        private bool _hasOwner;

        public LoadingWindow(nint ownerHandle) {
            Width = 500d;
            MinWidth = 500d;
            MaxWidth = 500d;
            Height = 200d;
            MinHeight = 200d;
            MaxHeight = 200d;
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            Topmost = false;
            ShowInTaskbar = true;
            if (ownerHandle != IntPtr.Zero) {
                AttachOwner(ownerHandle);
            }
            // For example, a zero ownerHandle skips AttachOwner and leaves _hasOwner false, so the
            // window centers on the screen.
            WindowStartupLocation = _hasOwner ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            XamlLoader.LoadEmbeddedXaml(this, StringTable.gfn(-1738754254));
            Icon.Source = IconCatalog.LoadImage(StringTable.gfn(-1738753601));
        }

        protected override void OnSourceInitialized(EventArgs e) {
            base.OnSourceInitialized(e);
            RevitNativeHelper.SetOwnerWindow(this);
        }

        public void OnEventReceived(MessageFactory.FormattedMessage args) {
            SetStatusText(args.Render());
        }

        public void OnTextReceived(string text) {
            SetStatusText(text);
        }

        private void SetStatusText(string text) {
            if (!CanShow()) {
                return;
            }
            // Exceptions from the dispatcher or the text block are swallowed, so a failed status
            // update never reaches the caller.
            try {
                if (!Dispatcher.CheckAccess()) {
                    Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => MessageText.Text = text + StringTable.gfn(-1738754244)));
                } else {
                    MessageText.Text = text;
                }
            } catch {
            }
        }

        public void OnStarted() {
            if (!CanShow()) {
                return;
            }
            try {
                if (!Dispatcher.CheckAccess()) {
                    // BeginInvoke does not wait, so the caller continues while the close happens
                    // later on the UI thread.
                    Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(CloseOnUiThread));
                } else {
                    Close();
                }
            } catch {
            }
        }

        protected override void OnClosed(EventArgs e) {
            _closed = true;
            base.OnClosed(e);
        }

        public void OnFlagChanged(bool visible) {
            if (!CanShow()) {
                return;
            }
            if (!Dispatcher.CheckAccess()) {
                Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => ApplyVisibility(visible)));
                return;
            }
            ApplyVisibility(visible);
        }

        private void ApplyVisibility(bool visible) {
            // This returns early when the state already matches the request. For example, Visible
            // with visible true changes nothing, and Collapsed or Hidden with visible false
            // changes nothing. Hiding always uses Collapsed.
            if (Visibility == Visibility.Visible & visible || Visibility != Visibility.Visible && !visible) {
                return;
            }
            Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
        }

        public bool CanShow() {
            if (_closed) {
                return false;
            }
            if (Dispatcher == null) {
                return false;
            }
            // Once the dispatcher is shutting down, queued work may never run, so every update is
            // refused.
            if (Dispatcher.HasShutdownStarted || Dispatcher.HasShutdownFinished) {
                return false;
            }
            return true;
        }

        private void SetOwner(nint handle) {
            try {
                // The owner can be set only before the window has loaded. After that the call is
                // skipped and _hasOwner stays false, and exceptions such as those from a bad
                // handle are swallowed.
                if (!IsLoaded) {
                    WindowInteropHelper helper = new WindowInteropHelper(this);
                    helper.Owner = handle;
                    _hasOwner = true;
                }
            } catch (Exception) {
            }
        }

        public void AttachOwner(nint handle) {
            if (handle == IntPtr.Zero) {
                return;
            }
            // Off the UI thread, or with no dispatcher, the owner is set through a synchronous
            // Invoke, and only while the dispatcher is alive. Because the Invoke is synchronous,
            // _hasOwner is already final when the constructor reads it.
            if (!(Dispatcher?.CheckAccess() ?? false)) {
                if (Dispatcher != null && !Dispatcher.HasShutdownStarted && !Dispatcher.HasShutdownFinished) {
                    Dispatcher.Invoke(new Action(() => SetOwner(handle)));
                }
                return;
            }
            SetOwner(handle);
        }

        protected void Dispose(bool disposing) {
            if (_disposed) {
                return;
            }
            if (disposing) {
                // Disposing closes the window through the same checks as OnStarted, so an
                // already closed window is left alone.
                OnStarted();
            }
            // Dispose only closes the window on its first call. Later calls return at the
            // _disposed check.
            _disposed = true;
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void CloseOnUiThread() {
            Close();
        }
    }
}
