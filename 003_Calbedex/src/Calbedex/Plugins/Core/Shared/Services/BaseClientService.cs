using System.Reflection;
using Calbedex.Plugins.Core.Shared.Services;

namespace Calbedex.Plugins.Core.Shared.Services
{
    /// <summary>
    /// Defines a base set of commands for the ClientService object
    /// </summary>
    public class BaseClientService : IClientService
    {
        /// <summary>
        /// Form the C# Plugin Web API client namespace
        /// </summary>
        public override string ClientServiceNamespace => StringTable.Get(1859512428);


        /// <summary>
        /// Reload the document's view. If any data needs to make it to the current page, save it before calling ReloadPage.
        /// </summary>
        public void ReloadPage()
        {
            // The current method is passed so the page call is identified by this method itself.
            // Renaming it changes which client method is invoked.
            InvokeClientMethod(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Locker the document's page. This displays a screen informing the user of an update in progress. 
        /// </summary>
        public void LockPage()
        {
            // Pair with UnlockPage. The update screen stays until that call is sent.
            InvokeClientMethod(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Unlock the document's page
        /// </summary>
        public void UnlockPage()
        {
            InvokeClientMethod(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Send either a message on the page or a notification
        /// </summary>
        /// <param name="translatedMessage">Translated message</param>
        /// <param name="notificationType">Notification type</param>
        /// <param name="timeout">The Timeout in ms</param>
        public void SendMessage(string translatedMessage, NotificationType notificationType, int timeout)
        {
            // Arguments go in declaration order. Reordering the parameters reorders what the page
            // receives.
            InvokeClientMethod(MethodBase.GetCurrentMethod(), translatedMessage, notificationType, timeout);
        }

        /// <summary>
        /// Prompt a confirmation window that allows the user to close the current plugin window 
        /// </summary>
        public void ConfirmWindowClose()
        {
            // Only asks the page to prompt. Nothing is closed from here.
            InvokeClientMethod(MethodBase.GetCurrentMethod());
        }
    }
}
