/*
 * Hosts one BridgeWebView at a time inside webViewGrid and exposes it as a client session. Connect
 * replaces any previous view with a new one, optionally points it at a start address, and adds it
 * to the grid. Later calls such as SetEndpoint, GetService and RegisterCommands act on that view
 * and do nothing or log once Disconnect has cleared it. Dispose raises Disposed first and then
 * tears the view down, so handlers still find it attached.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Calbedex.Plugins.Core.Shared.Services;

namespace App.WebView
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public partial class PluginHostControl : UserControl, IClientSession, IDisposable
    {
        private BridgeWebView pluginHost;


        /// <summary>
        /// The token returned by GetToken; it is fixed at construction.
        /// </summary>
        protected readonly string commandRegistrationId;


        private bool isDisposed;


        /// <summary>
        /// Backing delegate for Disposed; AddExpired and RemoveExpired reach it through the event
        /// accessors.
        /// </summary>
        private EventHandler disposed;


        public PluginHostControl(string cmdRegId)
        {
            commandRegistrationId = cmdRegId;
            XamlLoader.LoadEmbeddedXaml(this, ResourceStringLoader.LookupString(1372567635));
        }

        public event EventHandler Disposed
        {
            add => disposed = (EventHandler)Delegate.Combine(disposed, value);
            remove => disposed = (EventHandler)Delegate.Remove(disposed, value);
        }


        public string GetToken() => commandRegistrationId;

        public void Connect(ServerTarget channel, string viewSetupJson,
            CallbackOptions appSettings)
        {
            // Disposes and removes any earlier view first, so the grid never holds two hosts.
            Disconnect();
            var webPreviewBrowser = new BridgeWebView(channel, viewSetupJson, appSettings.ErrorCallback,
                appSettings.IsEnabled);
            pluginHost = webPreviewBrowser;

            // The source is assigned before the view joins the visual tree.
            if (appSettings.TargetUri != null) SetEndpoint(appSettings.TargetUri);
            webViewGrid.Children.Add(webPreviewBrowser);
        }


        public void GetService<ClientServiceType>(Action<ClientServiceType> callback)
            where ClientServiceType : BaseClientService, new()
        {
            // With no connected view the callback is dropped silently; otherwise the service
            // lookup runs through ThreadHelper.StartThread.
            if (pluginHost != null)
                ThreadHelper.StartThread(() => pluginHost.UseService(callback));
        }


        /// <summary>
        /// Both the view and this control must be visible; a null view yields false.
        /// </summary>
        public bool IsConnected() => pluginHost?.IsVisible == true && IsVisible;


        public BridgeWebView GetHost() => pluginHost;

        public void RegisterCommands<ServiceCommandsType>(ServiceCommandsType serviceCommands) where ServiceCommandsType : PluginCommands
        {
            // A disposed control ignores registration even if a view reference remains.
            if (pluginHost != null && !isDisposed)
            {
                pluginHost.TryRegisterCommands(serviceCommands);
            }
        }


        public void SetEndpoint(Uri source)
        {
            // Dispatcher.Invoke blocks the caller until the UI thread has set the source.
            if (pluginHost != null)
                Dispatcher.Invoke(() => { pluginHost.Source = source; });
            else
                Logger.LogError(string.Format(ResourceStringLoader.LookupString(1372567617), source), null);
        }


        public void Reconnect()
        {
            Focus();
        }


        public void Disconnect()
        {
            foreach (var child in webViewGrid.Children)
                if (child is IDisposable item)
                    item.Dispose();

            // Clearing after disposal detaches the disposed views, and nulling pluginHost turns
            // later host calls into no-ops.
            webViewGrid.Children.Clear();
            pluginHost = null;
        }


        public void NavigateToEntity(EntityId viewType, string viewId, string? cutPlaneId)
        {
            var viewTypeStr = viewType.ToString();
            // A null cutPlaneId is replaced by a resource fallback, so the joined address always
            // has three segments.
            var viewSetupUrl = JoinUrlParts(new[]
            {
                viewId, viewTypeStr,
                cutPlaneId ?? ResourceStringLoader.LookupString(1372567562)
            });
            // new Uri throws UriFormatException if the joined text is not an absolute address.
            SetEndpoint(new Uri(viewSetupUrl));
        }


        public void SetHandle(nint hwnd)
        {
        }

        public nint GetHandle() => IntPtr.Zero;


        private string JoinUrlParts(string[] parts)
        {
            return string.Join(ResourceStringLoader.LookupString(1372536304), parts);
        }


        protected virtual void Dispose(bool disposeManagedResourcesAlso)
        {
            if (!isDisposed)
            {
                if (disposeManagedResourcesAlso)
                {
                    try
                    {
                        // Raised before Disconnect so handlers can still reach the view;
                        // exceptions from handlers are swallowed so teardown continues.
                        disposed?.Invoke(this,
                            EventArgs.Empty);
                    }
                    catch
                    {
                    }

                    Disconnect();
                }

                // Set even when managed cleanup is skipped, which makes repeat calls no-ops.
                isDisposed = true;
            }
        }

        #region IDisposable members


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}

namespace App.WebView
{
    public partial class PluginHostControl
    {
        public void AddExpired(EventHandler handler) => Disposed += handler;

        public void RemoveExpired(EventHandler handler) => Disposed -= handler;
    }
}
