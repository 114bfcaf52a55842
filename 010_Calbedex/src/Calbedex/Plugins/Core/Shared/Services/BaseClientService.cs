using System.Reflection;

namespace Calbedex.Plugins.Core.Shared.Services
{
    /// <summary>
    /// Calls into the web page; each method forwards its own name and arguments, so a method name
    /// here must match the page-side function.
    /// </summary>
    public class BaseClientService : ClientServiceBase
    {
        /// <summary>
        /// Namespace under which the page registers these functions; subclasses override it to
        /// target their own set.
        /// </summary>
        public override string ClientServiceNamespace => nameof(BaseClientService);

        /// <summary>
        ///     Reload the current page.
        ///     Requires syncToken
        /// </summary>
        public void ReloadPage()
        {
            // GetCurrentMethod supplies the function name, so renaming this method changes what
            // the page is asked to run.
            CallFunction(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        ///     Locks the current page to prevent user interactions.
        ///     Requires syncToken
        /// </summary>
        public void LockPage()
        {
            CallFunction(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        ///     Unlocks the current page to allow for user interactions again.
        ///     Requires syncToken
        /// </summary>
        public void UnlockPage()
        {
            CallFunction(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        ///     Send notification message to the current view.
        ///     Requires syncToken
        /// </summary>
        /// <param name="translatedMessage">Insert a translated string.</param>
        /// <param name="notificationType">Type of the notification.</param>
        /// <param name="timeout">Timeout in seconds before the notification wlll disappear.</param>
        public void SendMessage(string translatedMessage, NotificationType notificationType, int timeout)
        {
            // Arguments are passed in declaration order; reordering the parameters changes what
            // the page receives.
            CallFunction(MethodBase.GetCurrentMethod(), translatedMessage, notificationType, timeout);
        }

        /// <summary>
        ///     Confirm the closing of the parent window.
        /// </summary>
        public void ConfirmWindowClose()
        {
            CallFunction(MethodBase.GetCurrentMethod());
        }
    }
}
