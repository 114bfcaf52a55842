namespace c {
    public partial class BrowserWindowsControlHost {

        public void AddExpired(System.EventHandler handler) {
            Disposed += handler;
        }

        public void RemoveExpired(System.EventHandler handler) {
            Disposed -= handler;
        }

        private sealed partial class ServiceInvocation<T> {

            /// <summary>
            /// Runs on a worker thread: waits until the page has registered the service, then hands
            /// it to the action.
            /// </summary>
            internal void Run() {
                BridgeWebView browser = Owner._browser;
                if (browser != null) {
                    browser.UseService<T>(ServiceAction);
                }
            }
        }
    }
}
