namespace Calbedex.Plugins.Core.Shared.Services
{
    using System.Reflection;
    using System.ServiceModel;
    using Models;
    using Newtonsoft.Json;

    /// <summary>The abstract client service.</summary>
    public class BaseClientService : ClientServiceBase
    {
        /// <inheritdoc/>
        public override string ClientServiceNamespace => "baseClientService";
        
        /// <summary>Refresh the current page</summary>
        public void ReloadPage()
        {
            // Each call forwards to the page by the current method's name, so renaming a method
            // here breaks the matching page handler.
            this.AsyncCall(MethodBase.GetCurrentMethod());
        }

        /// <summary>Lock the page until UnlockPage is called</summary>
        public void LockPage()
        {
            this.AsyncCall(MethodBase.GetCurrentMethod());
        }

        /// <summary>Unlock the page disable by LockPage</summary>
        public void UnlockPage()
        {
            this.AsyncCall(MethodBase.GetCurrentMethod());
        }

        /// <summary>Send a javascript notification to the page</summary>
        /// <param name="translatedMessage">The message.</param>
        /// <param name="notificationType">The notification type.</param>
        /// <param name="timeout">The timeout of the notification in milliseconds.</param>
        public void SendMessage(string translatedMessage, NotificationKind notificationType, int timeout)
        {
            // Arguments are passed positionally and must keep the order the page handler expects;
            // timeout is in milliseconds.
            this.AsyncCall(MethodBase.GetCurrentMethod(), translatedMessage, notificationType, timeout);
        }

        /// <summary>Gives the user a msg which asks them to confirm the window is supposed to close</summary>
        public void ConfirmWindowClose()
        {
            // This only asks the page to prompt; the window is not closed here.
            AsyncCall(MethodBase.GetCurrentMethod());
        }
    }
}
