using System;
using System.Windows;
using System.Windows.Threading;

namespace EntryDialogs;

public sealed partial class NotificationWindow : Window, IDocumentSession, IDisposable
{
    private bool _isDisposed;
    private bool _isDispatcherShutdown;
    private int _showCount = 0; // Reference count to track nested calls

    public NotificationWindow()
    {
        // Min and max match the size, and together with NoResize they fix the window at 580 x 280.
        Width = 580;
        MinWidth = 580;
        MaxWidth = 580;
        Height = 280;
        MinHeight = 280;
        MaxHeight = 280;
        WindowStyle = WindowStyle.None;
        ResizeMode = ResizeMode.NoResize;
        Topmost = false;
        // AllowsTransparency requires WindowStyle.None, which is set above, and it must be set
        // before the window is shown.
        AllowsTransparency = true;
        Background = System.Windows.Media.Brushes.Transparent;
        // Showing the window does not take focus away from the main window; foreground is
        // requested separately.
        ShowActivated = false;
        ShowInTaskbar = true;
        WindowStartupLocation = WindowStartupLocation.CenterOwner;
        this.InitializeComponent();

        // Setup logo UI specific component
        StatusImage.Source = IconCatalog.LoadImage("Logo");
    }

    #region Event handlers

    protected override void OnSourceInitialized(EventArgs e)
    {
        // The owner can only be set once the native window handle exists, which is first true
        // here.
        base.OnSourceInitialized(e);

        // Set the main UI window as the owner of this window
        RevitNativeHelper.SetOwnerWindow(this);
    }

    protected override void OnContentRendered(EventArgs e)
    {
        // ContentRendered fires only after the first render, so this foreground request happens
        // once per window.
        base.OnContentRendered(e);

        // Bring the plugin window to the front.. but only once..
        RevitNativeHelper.SetForegroundWindow(this);
    }

    #endregion

    #region Methods

    /// <summary>
    ///     Write the message.
    /// </summary>
    /// <param name="eventArgs"></param>
    public void SetPath(string eventArgs)
    {
        this.WriteInternal(eventArgs);
    }

    public void Open(MessageCatalog.FormattedMessage message)
    {
        this.WriteInternal(message.Render());
    }

    /// <summary>
    ///     Internal method to write messages to the window.
    /// </summary>
    private void WriteInternal(string message)
    {
        // --
        if (!IsAvailable())
        {
            return;
        }

        try
        {
            // --
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(DispatcherPriority.Background, () =>
                {
                    this.MessageText.Text = message + "\n";
                });
            }
            else
            {
                this.MessageText.Text = message;
            }
        }
        catch
        {
            // ignore potential exceptions if the dispatcher is not available or the window is closed
            return;
        }
    }
    
    public void Save()
    {
        // --
        if (!IsAvailable())
        {
            return;
        }

        try
        {
            // --
            if (!this.Dispatcher.CheckAccess())
            {
                // Off the UI thread the close is queued rather than performed immediately.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Background, CloseWindow);
            }
            else
            {
                this.Close();
            }
        }
        catch
        {
            // ignore potential exceptions if the dispatcher is not available or the window is closed
            return;
        }
    }

    /// <summary>
    ///     Show or hide the window, with a reference count to support nested calls.
    /// </summary>
    public void SetDirty(bool show)
    {
        this.SetBusy(show, false);
    }

    /// <summary>
    ///     Show or hide the window, with a reference count to support nested calls.
    /// </summary>
    public void SetBusy(bool show, bool forceAdvancedRendering)
    {
        // --
        if (!IsAvailable())
        {
            return;
        }

        // Marshalling keeps every change to _showCount on the UI thread, so the counter needs no
        // lock.
        if (!this.Dispatcher.CheckAccess())
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, () => { ShowAndCalculateResult(show, forceAdvancedRendering); });

            return;
        }

        // Update reference count and process visibility
        this.ShowAndCalculateResult(show, forceAdvancedRendering);
    }

    /// <summary>
    /// Each show request decrements _showCount and each hide request increments it. The window is
    /// visible while the count is zero or below: hide, hide, show leaves 1 and the window hidden;
    /// one more show brings it to 0 and visible. With forceAdvancedRendering the count still
    /// changes, but the show flag alone decides visibility.
    /// </summary>
    private void ShowAndCalculateResult(bool show, bool forceAdvancedRendering)
    {
        if (show)
        {
            this._showCount--;
        }
        else
        {
            this._showCount++;
        }

        bool shouldBeVisible = forceAdvancedRendering ? show : this._showCount <= 0;
        UpdateVisibility(shouldBeVisible);
    }

    private void UpdateVisibility(bool show)
    {
        // Does nothing when the window is already in the requested state, so foreground is
        // requested only on an actual change from hidden to shown.
        if (this.Visibility == Visibility.Visible && show ||
            this.Visibility != Visibility.Visible && !show)
        {
            return;
        }

        this.Visibility = show ? Visibility.Visible : Visibility.Collapsed;

        if (show)
        {
            RevitNativeHelper.SetForegroundWindow(this);
        }
    }

    public bool IsAvailable()
    {
        // --
        if (this._isDispatcherShutdown || this.Dispatcher is null)
        {
            return false;
        }

        // --
        if (this.Dispatcher.HasShutdownStarted || this.Dispatcher.HasShutdownFinished)
        {
            return false;
        }

        return true;
    }

    protected override void OnClosed(EventArgs e)
    {
        // Set before the base call, so handlers run by base.OnClosed already see the window as
        // unavailable.
        this._isDispatcherShutdown = true;
        base.OnClosed(e);
    }

    #endregion

    #region Disposable implementation

    private void Dispose(bool disposing)
    {
        // --
        if (this._isDisposed)
        {
            return;
        }

        // --
        if (disposing)
        {
            Save();
        }

        this._isDisposed = true;
    }

    public void Dispose()
    {
        // --
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    #endregion

    #region Private methods

    private void CloseWindow()
    {
        this.Close();
    }

    #endregion
}
