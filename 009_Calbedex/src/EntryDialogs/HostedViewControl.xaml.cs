/*
 * Hosts one BridgeWebView inside the ViewContainer panel under the view key given at construction.
 * Initialize disposes whatever the panel already holds, builds a new web view from the server
 * target, URL and log settings, applies the log URI if one is given, and then adds the view to the
 * panel. Until Initialize has run, UseService and RegisterCommands do nothing and SetUri only logs
 * an error. Dispose raises Disposing, ignoring any exception a handler throws, and then disposes
 * the hosted children.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace EntryDialogs;

/// <summary>
///     Logic for the web view component that is hosted inside a panel.
/// </summary>
[SuppressMessage("ReSharper", "RedundantNameQualifier")]
public partial class HostedViewControl : System.Windows.Controls.UserControl, IPluginContext, IDisposable
{
    protected readonly string ViewKey;
    private BridgeWebView? WebViewClient;
    private bool _isDisposed;

    public HostedViewControl(string viewKey)
    {
        this.ViewKey = viewKey;
        this.InitializeComponent();
    }

    #region Event handlers

    public event System.EventHandler? Disposing;

    /// <summary>Subscribes to Disposing.</summary>
    public void AddHandlerA(System.EventHandler handler) => Disposing += handler;

    /// <summary>Unsubscribes from Disposing.</summary>
    public void AddHandlerB(System.EventHandler handler) => Disposing -= handler;

    #endregion

    #region Methods

    public string GetName()
    {
        return this.ViewKey;
    }

    public void Initialize(ServerTarget serverTarget, string webViewUrl, LogSettings logSettings)
    {
        this.DisposeWebView();
        BridgeWebView webViewClient = new BridgeWebView(serverTarget, webViewUrl, logSettings.ErrorHandler, logSettings.IsEnabled);
        // Assigned before SetUri is called, because SetUri needs a non-null WebViewClient to apply
        // the log URI.
        this.WebViewClient = webViewClient;
        if (logSettings.LogUri != null)
        {
            this.SetUri(logSettings.LogUri);
        }
        this.ViewContainer.Children.Add(this.WebViewClient);
    }

    public void UseService<ClientServiceType>(Action<ClientServiceType> onDone) where ClientServiceType : Calbedex.Plugins.Core.Shared.Services.BaseClientService, new()
    {
        // The service call runs on a thread started by ThreadHelper, so onDone runs off the
        // caller's thread. Without a web view, onDone is never called.
        if (this.WebViewClient != null)
            ThreadHelper.StartThread(() =>
        {
            this.WebViewClient.UseService<ClientServiceType>(onDone);
        });
    }

    public bool IsRunning()
    {
        BridgeWebView? webViewClient = this.WebViewClient;
        // Returns false before Initialize, and also while the web view is not visible.
        return (webViewClient != null) && webViewClient.IsVisible;
    }

    public BridgeWebView? GetCurrentView()
    {
        return this.WebViewClient;
    }

    public void RegisterCommands<ServiceCommandsType>(ServiceCommandsType affirmCommands) where ServiceCommandsType : PluginCommands
    {
        // Commands are not registered once Dispose has run.
        if (this.WebViewClient != null && !this._isDisposed)
        {
            this.WebViewClient.TryRegisterCommands<ServiceCommandsType>(affirmCommands);
        }
    }

    public void SetUri(Uri websiteUri)
    {
        if (this.WebViewClient != null)
        {
            // Invoke is synchronous, so Source has been set on the control's dispatcher thread by
            // the time SetUri returns.
            Dispatcher.Invoke(() =>
            {
                this.WebViewClient.Source = websiteUri;
            });
            return;
        }
        FileLogger.Error($"{websiteUri} has not been loaded from XAML", null);
    }

    public void Reset()
    {
        this.Focus();
    }

    public void DisposeWebView()
    {
        // Every child that implements IDisposable is disposed, and the panel is then emptied. The
        // WebViewClient field keeps its reference.
        foreach (object childObject in this.ViewContainer.Children)
        {
            if (childObject is IDisposable disposable)
            {
                disposable.Dispose();
            }
        }
        this.ViewContainer.Children.Clear();
    }

    public void NavigateWithParts(Identifier2 pageType, string? acceptWithString, string? affirmWithString)
    {
        // The parts are joined with "&" in the order accept, page type, affirm, and a null affirm
        // becomes "false". For example, null, P and null give "&P&false", because a null accept
        // string joins as empty.
        string startPageRedirectorUrl = GetStartPageRedirectorUrl([acceptWithString, pageType.ToString(), affirmWithString ?? "false"]);
        this.SetUri(new System.Uri(startPageRedirectorUrl));
    }

    public void SetHandle(nint handle)
    {
    }

    public nint GetHandle()
    {
        return System.IntPtr.Zero;
    }

    private static string GetStartPageRedirectorUrl(string?[] e)
    {
        string separator = "&";
        string?[] value = e;
        return string.Join(separator, value);
    }

    protected virtual void Dispose(bool disposingToken)
    {
        if (!this._isDisposed)
        {
            if (disposingToken)
            {
                try
                {
                    // Copying the event to a local variable keeps the null check and the
                    // invocation on the same delegate.
                    System.EventHandler? onDisposed = this.Disposing;
                    if (onDisposed != null)
                    {
                        onDisposed(this, System.EventArgs.Empty);
                    }
                }
                catch
                {
                }
                // Runs even if a Disposing handler threw, since that exception is caught above.
                this.DisposeWebView();
            }
            // Set even when disposingToken is false, so every later call does nothing.
            this._isDisposed = true;
        }
    }

    public void Dispose()
    {
        this.Dispose(disposingToken: true);
        System.GC.SuppressFinalize(this);
    }

    #endregion
}
