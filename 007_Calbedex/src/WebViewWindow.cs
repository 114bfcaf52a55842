/*
 * Hosts a PluginHost web view in a WPF window and exposes the window through IDialogWindow. Create
 * builds the host from the current session state and adds web-view and session command services.
 * It also sets a progress callback that resizes the pane on the UI dispatcher and registers the
 * window as the application's current window. Closing the window disposes the host's browser and
 * then the host itself.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using Calbedex.Plugins.Core.RPC.Commands;
using TalbeZa.Core.SharedCommands;

[ComVisible(false)]
public sealed class WebViewWindow : App.WebView.WebViewWindow, IDialogWindow
{
    private const int MaxPanelWidth = 400;
    private const int MinPanelWidth = 200;
    private const int MaxPanelHeight = 400;

    private readonly PluginHost _control;

    public WebViewWindow(PluginHost control, int height, int width) : base(ResourceStringLoader.LookupString(1372566575), height, width)
    {
        this._control = control;
    }

    public override void DisposeOnClosed(object sender, CancelEventArgs e)
    {
        TalbeZaWindowClosing();
    }

    private void TalbeZaWindowClosing()
    {
        // The browser is disposed before the host. The cast that follows requires the host to be
        // an HwndHost, or it throws InvalidCastException.
        GetViewModel().DisposeBrowser();
        ((HwndHost)GetViewModel()).Dispose();
    }

    public PluginHost GetViewModel()
    {
        return _control;
    }

    public static IDialogWindow Create()
    {
        PluginHost pane = new PluginHost(
            CadSessionState.GetProgramInfo(),
            CadSessionState.GetPluginVersionText(),
            Logger.GetErrorHandler(),
            CadSessionState.IsValidated
        );

        var webViewSharedCommands = new WebViewSharedCommands();
        webViewSharedCommands.WebViewSharedCommandsBehaviour = new WebProgressService {
            ProgressChanged = newHeight =>
            {
                // The new height is capped at half the work area and at 400. For a requested 700
                // on a work area 1000 high, the height becomes min(min(700, 500), 400) = 400.
                Action uiAction = () =>
                {
                    ((FrameworkElement)pane).Height = Math.Min(
                        Math.Min(newHeight, SystemParameters.WorkArea.Height / 2),
                        MaxPanelHeight
                    );
                };
                // The resize runs through UiDispatcher instead of directly inside the progress
                // callback.
                UiDispatcher.Invoke(uiAction, null);
            }
        }; // define our callback
        pane.AddWebViewService(webViewSharedCommands);
        pane.AddCommandService(new SessionCommands());

        // The constructor takes height before width, so the window gets height 200 and width 400.
        var window = new WebViewWindow(pane, MinPanelWidth, MaxPanelWidth);
        window.AddWebView(pane);
        AppRegistry.GetInstance().SetCurrentWindow(window);
        return window;
    }

    double IDialogWindow.GetHeight()
    {
        // The dialog height maps to MinHeight, not Height, and SetHeight below writes the same
        // property.
        return this.MinHeight;
    }

    void IDialogWindow.SetHeight(double value)
    {
        this.MinHeight = value;
    }

    SizeToContent IDialogWindow.GetSizeToContent()
    {
        return this.SizeToContent;
    }

    void IDialogWindow.SetSizeToContent(SizeToContent value)
    {
        this.SizeToContent = value;
    }

    void IDialogWindow.AddClosingHandler(CancelEventHandler eventHandler)
    {
        this.Closing += eventHandler;
    }

    void IDialogWindow.RemoveClosingHandler(CancelEventHandler eventHandler)
    {
        this.Closing -= eventHandler;
    }

    bool? IDialogWindow.GetDialogResult()
    {
        // Opens the window modally and returns its result only once it closes.
        return this.ShowDialog();
    }

    bool? IDialogWindow.GetIsConfirmed()
    {
        // Reads DialogResult without showing the window, unlike GetDialogResult.
        return this.DialogResult;
    }

    void IDialogWindow.SetDialogResult(bool? value)
    {
        this.DialogResult = value;
    }

    void IDialogWindow.Close3()
    {
        this.Close();
    }
}
