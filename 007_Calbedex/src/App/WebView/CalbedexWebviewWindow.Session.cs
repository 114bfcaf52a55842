namespace App.WebView
{
    public partial class WebViewWindow
    {
        public void AddExpired(System.EventHandler handler) => CloseConfirmed += handler;

        public void RemoveExpired(System.EventHandler handler) => CloseConfirmed -= handler;

        private sealed partial class ClientServiceClosure<T>
        {
            /// <summary>
            /// Runs on a worker thread: waits until the page has registered the service, then hands
            /// it to the action.
            /// </summary>
            internal void InvokeService()
            {
                BridgeWebView webView = owner.webView;
                if (webView != null)
                {
                    webView.UseService<T>(action);
                }
            }
        }
    }
}
