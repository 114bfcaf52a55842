namespace Calbedex.Plugins.Core.Shared.Services
{
    using System;
    using System.Reflection;

    /// <summary>
    /// Represent the base service.
    /// </summary>
    public class BaseClientService : ServiceClientBase
    {
        /// <inheritdoc />
        public override string ClientServiceNamespace => "Calbedex.Plugins.Core.Shared.Services";

        /// <summary>
        /// Triggers a reload of the current page.
        /// </summary>
        public void ReloadPage()
        {
            // The current method is passed so the page handler is chosen by this method's name;
            // renaming it breaks the page binding.
            SendNotification(MethodBase.GetCurrentMethod(), Array.Empty<object>());
        }

        /// <summary>
        /// Locks the current page to prevent user interaction.
        /// </summary>
        public void LockPage()
        {
            SendNotification(MethodBase.GetCurrentMethod(), Array.Empty<object>());
        }

        /// <summary>
        /// Unlocks the current page to allow user interaction.
        /// </summary>
        public void UnlockPage()
        {
            SendNotification(MethodBase.GetCurrentMethod(), Array.Empty<object>());
        }

        /// <summary>
        /// Sends a message to the toast manager.
        /// </summary>
        /// <param name="translatedMessage">The messages you want to send.</param>
        /// <param name="notificationType">The type of notification.</param>
        /// <param name="timeout">The timeout value before the toast should be cleared.</param>
        public void SendMessage(string translatedMessage, MessageNotifier.MessageKind notificationType, int timeout)
        {
            // Argument order must match the page handler's parameter order: message, kind,
            // timeout.
            SendNotification(MethodBase.GetCurrentMethod(), new object[] { translatedMessage, notificationType, timeout });
        }

        /// <summary>
        /// Confirms that the window can close.
        /// </summary>
        public void ConfirmWindowClose()
        {
            // Sent after the host decides the window may close; the page waits for this before
            // closing.
            SendNotification(MethodBase.GetCurrentMethod(), Array.Empty<object>());
        }
    }
}
