namespace Shell
{
    public partial class BrowserHostControl
    {
        public void AddExpired(System.EventHandler handler)
        {
            Changed += handler;
        }

        public void RemoveExpired(System.EventHandler handler)
        {
            Changed -= handler;
        }

        private sealed partial class ServiceRunner<TService>
        {
            /// <summary>
            /// Runs on a worker thread: waits until the page has registered the service, then hands
            /// it to the callback.
            /// </summary>
            internal void Run()
            {
                BridgeWebView browser = Owner._browser;
                if (browser != null)
                {
                    browser.UseService<TService>(Action);
                }
            }
        }
    }
}
