using System;
using System.Reflection;
using TalbeZa.Core.SharedCommands.MessageBoxCommands;
using Newtonsoft.Json;

namespace Calbedex.Plugins.Core.Shared.Services {
    /// <summary>
    /// BaseClientService supplies the ClientServices with common methods. 
    /// </summary>
    public class BaseClientService : ClientServiceBase {
        /// <summary>
        /// Derived services override this to route their calls to their own client-side object.
        /// </summary>
        public override string ClientServiceNamespace => "test.test";

        /// <summary>
        /// Calls the angular JS to reload the web page.
        /// </summary>
        public void ReloadPage() {
            // The client method is picked from the name of the calling method, so renaming these
            // methods breaks the link to the page.
            CallRpcClientMethod(MethodBase.GetCurrentMethod(), Array.Empty<object>());
        }

        /// <summary>
        /// Calls JSE method to show lock page.
        /// </summary>
        public void LockPage() {
            CallRpcClientMethod(MethodBase.GetCurrentMethod(), Array.Empty<object>());
        }

        /// <summary>
        /// Calls JSE method to hide lock page.
        /// </summary>
        public void UnlockPage() {
            CallRpcClientMethod(MethodBase.GetCurrentMethod(), Array.Empty<object>());
        }

        /// <summary>
        /// The arguments are passed in this order, so the page's method must take message, type and
        /// timeout in the same order.
        /// </summary>
        public void SendMessage(string translatedMessage, MessageRouter.MessageArgs notificationType, int timeout) {
            CallRpcClientMethod(MethodBase.GetCurrentMethod(), new object[] { translatedMessage, notificationType, timeout });
        }

        /// <summary>
        /// Confirms the closing of the web window.
        /// </summary>
        public void ConfirmWindowClose() {
            CallRpcClientMethod(MethodBase.GetCurrentMethod(), Array.Empty<object>());
        }
    }
}
