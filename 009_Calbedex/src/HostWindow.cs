/*
 * Shows a BridgeWebView inside a WPF browser window and exposes window properties through
 * IWindowHost. CreateWindow builds the web view from the CAD session's product, plugin version,
 * error handler and debug flag. It registers the command sets the page can call, wraps the view in
 * a HostWindow, attaches it and registers the window with the WindowManager. Closing the window
 * clears the web view's service slots and disposes it, so the view lives only as long as its
 * window.
 */
using TalbeZa.Core.SharedCommands;
using Calbedex.Plugins.Core.RPC.Commands;
using EntryDialogs;
using Microsoft.Web.WebView2.Wpf;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

public sealed class HostWindow : BrowserWindow, IWindowHost
{
    private readonly BridgeWebView _calbedexWebViewWindow;
    public HostWindow(BridgeWebView calbedexWebViewWindow, int startupMinWidth, int startupMinHeight) : base(new GridSettings { Label = "Window", Columns = startupMinWidth, Rows = startupMinHeight })
    {
        _calbedexWebViewWindow = calbedexWebViewWindow;
    }

    /// <summary>
    /// These go to the base GridSettings at construction: _defaultMinimumHeight (200) as Columns
    /// and _defaultHeight (400) as Rows.
    /// </summary>
    private static readonly int _defaultHeight = 400;
    private static readonly int _defaultMinimumHeight = 200;
    /// <summary>
    /// Upper limit on the web view height when the page asks for a resize.
    /// </summary>
    private static readonly int _defaultMaxDialogHeight = 400;

    public override void DisposeOnClose(object sender, CancelEventArgs e)
    {
        OnClosing();
    }

    /// <summary>
    /// Service slots are cleared first and the web view is disposed after, both from the window's
    /// closing handler.
    /// </summary>
    private void OnClosing()
    {
        Core.ClearServiceSlots();
        Core.Dispose();
    }
    public BridgeWebView Core
    {
        get
        {
            return _calbedexWebViewWindow;
        }
    }

    public static IWindowHost CreateWindow()
    {
        var calbedexWebViewWindow = new BridgeWebView(CadSession.GetCadProduct(), CadSession.GetPluginVersionString(), FileLogger.GetErrorHandler(), new bool?(CadSession.IsDebugEnabled));
        var webViewSharedCommands = new WebViewSharedCommands();
        // A page resize sets the web view height to the smallest of the requested height, half the
        // work area height and 400. For example, 600 on a 1000-high work area gives min(600, 500,
        // 400) = 400, while 150 stays 150.
        var webViewSharedCommandsBehaviour = new ResizeBehaviour
        {
            Progress = delegate(double height)
            {
                Action action = delegate
                {
                    calbedexWebViewWindow.Height = Math.Min(Math.Min(height, SystemParameters.WorkArea.Height / 2.0), (double)_defaultMaxDialogHeight);
                };
                ThreadHelper.Send(action, null);
            }
        };
        webViewSharedCommands.WebViewSharedCommandsBehaviour = webViewSharedCommandsBehaviour;
        calbedexWebViewWindow.RegisterCommands<WebViewSharedCommands>(webViewSharedCommands);
        calbedexWebViewWindow.TryRegisterCommands<SessionCommands>(new SessionCommands());
        // The window has to exist before CloseWindow is assigned, because that handler closes this
        // very instance.
        var calbedexM3Window = new HostWindow(calbedexWebViewWindow, _defaultMinimumHeight, _defaultHeight);
        // The page's close request closes this window, on the UI thread as the resize is.
        webViewSharedCommandsBehaviour.CloseWindow = () => ThreadHelper.Send(calbedexM3Window.Close, null);
        calbedexM3Window.AttachWebView(calbedexWebViewWindow);
        WindowManager.GetInstance().Register(calbedexM3Window);
        return calbedexM3Window;
    }

    string IWindowHost.GetTitle()
    {
        return base.Title;
    }

    void IWindowHost.SetTitle(string value)
    {
        base.Title = value;
    }

    double IWindowHost.GetWidth()
    {
        return base.MinHeight;
    }

    void IWindowHost.SetWidth(double value)
    {
        base.MinHeight = value;
    }

    SizeToContent IWindowHost.GetSizeToContent()
    {
        return base.SizeToContent;
    }

    void IWindowHost.SetSizeToContent(SizeToContent value)
    {
        base.SizeToContent = value;
    }

    double IWindowHost.GetHeight()
    {
        return base.Width;
    }

    void IWindowHost.SetHeight(double value)
    {
        base.Width = value;
    }

    void IWindowHost.AddClosingHandler(CancelEventHandler value)
    {
        base.Closing += value;
    }

    void IWindowHost.RemoveClosingHandler(CancelEventHandler value)
    {
        base.Closing -= value;
    }

    bool? IWindowHost.GetDialogResult()
    {
        return base.ShowDialog();
    }

    bool? IWindowHost.GetIsResizable()
    {
        return base.DialogResult;
    }

    void IWindowHost.SetDialogResult(bool? value)
    {
        base.DialogResult = value;
    }

    void IWindowHost.Close()
    {
        base.Close();
    }
}
