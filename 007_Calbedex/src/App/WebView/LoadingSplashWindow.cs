namespace App.WebView {
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Markup;
    using System.Windows.Threading;
    
    
    [ComVisibleAttribute(false)]
    public sealed class LoadingSplashWindow : Window, IAnnotationSession, IDisposable, IComponentConnector {
        
        private bool disposed;
        
        private bool closed;

        private int busyCount;
        
        internal System.Windows.Controls.Image logoImage;
        
        internal System.Windows.Controls.TextBlock messageText;
        
        private bool contentLoaded;
        
        public LoadingSplashWindow() {
            this.Width = 580D;
            this.MinWidth = 580D;
            this.MaxWidth = 580D;
            this.Height = 280D;
            this.MinHeight = 280D;
            this.MaxHeight = 280D;
            // Window style
            this.WindowStyle = System.Windows.WindowStyle.None;
            
            // Resize mode
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            
            // Topmost
            this.Topmost = false;
            
            // Transparency
            this.AllowsTransparency = true;
            
            // Background
            this.Background = System.Windows.Media.Brushes.Transparent;

            ShowActivated = false;
            ShowInTaskbar = true;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            XamlLoader.LoadEmbeddedXaml(this, ResourceStringLoader.LookupString(1372566787));
            this.logoImage.Source = IconCatalog.LoadImage(ResourceStringLoader.LookupString(1372566420));
        }

         protected override void OnSourceInitialized(EventArgs e)
         {
             base.OnSourceInitialized(e);
             RevitNativeHelper.SetOwnerWindow(this);
         }

         protected override void OnContentRendered(EventArgs e)
         {
             base.OnContentRendered(e);
             RevitNativeHelper.SetForegroundWindow(this);
         }

        public void OnEventReceived(MessageFactory.FormattedMessage message) {
            UpdateText(message.Render());
        }

        public void OnTextReceived(string text) {
            UpdateText(text);
        }

        private void UpdateText(string message) {
            if (!CanUpdateUi()) {
                return;
            }
            try {
                if (!this.Dispatcher.CheckAccess()) {
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => { messageText.Text = message + ResourceStringLoader.LookupString(1372566805); }));
                } else {
                    messageText.Text = message;
                }
            } catch {
            }
        }

        public void OnStarted() {
            if (!CanUpdateUi()) {
                return;
            }
            try {
                if (!this.Dispatcher.CheckAccess()) {
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => Close()));
                } else {
                    this.Close();
                }
            } catch {
            }
        }
        
        protected override void OnClosed(EventArgs e) {
            closed = true;
            base.OnClosed(e);
        }
        
        public void OnFlagChanged(bool isBusy) {
            SetBusy(isBusy, false);
        }

        public void SetBusy(bool isBusy, bool forceVisible) {
            if (!CanUpdateUi()) {
                return;
            }
            if (!this.Dispatcher.CheckAccess()) {
                this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => ApplyBusy(isBusy, forceVisible)));
            } else {
                ApplyBusy(isBusy, forceVisible);
            }
        }

        private void ApplyBusy(bool isBusy, bool forceVisible) {
            if (isBusy) {
                busyCount--;
            } else {
                busyCount++;
            }
            bool shouldShow = forceVisible ? isBusy : busyCount <= 0;
            SetVisible(shouldShow);
        }
        
        private void SetVisible(bool visible) {
            if ((this.Visibility == Visibility.Visible) & visible || (this.Visibility != Visibility.Visible) && !visible) {
                return;
            }
            this.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
            if (visible) {
                RevitNativeHelper.SetForegroundWindow(this);
            }
        }
        
        public bool CanUpdateUi() {
            if (this.closed) {
                return false;
            }
            if (this.Dispatcher == null) {
                return false;
            }
            if (this.Dispatcher.HasShutdownStarted) {
                return false;
            }
            if (this.Dispatcher.HasShutdownFinished) {
                return false;
            }
            return true;
        }
        
        protected void ReleaseResources(bool disposing) {
            if (this.disposed) {
                return;
            }
            if (disposing) {
                OnStarted();
            }
            disposed = true;
        }
        
        public void Dispose() {
            ReleaseResources(true);
            System.GC.SuppressFinalize(this);
        }
        
        [DebuggerNonUserCodeAttribute()]
        [GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (this.contentLoaded) {
                return;
            }
            this.contentLoaded = true;
            System.Uri resourceLocater = new System.Uri(ResourceStringLoader.LookupString(1372566772), System.UriKind.Relative);

            Application.LoadComponent(this, resourceLocater);
        }
        
        [DebuggerNonUserCodeAttribute()]
        [GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
                this.logoImage = ((System.Windows.Controls.Image)(target));
                return;
            case 2:
                this.messageText = ((System.Windows.Controls.TextBlock)(target));
                return;
            default:
                this.contentLoaded = true;
                return;
            }
        }
    }
}
