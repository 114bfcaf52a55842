/*
 * Reports how a delivery commit ended; three factory methods build fixed combinations for success,
 * critical failure shown as a generic error, and failure with a message for the user.
 */
namespace Calbedex.Plugins.Core.Collab.Delivery.Frontend
{
    public class PluginWeb_DeliveryCommitResult
    {
        public bool CommitSuccess { get; set; }

        public bool ShowGenericError { get; set; }

        public string UserFriendlyMessage { get; set; }

        public static PluginWeb_DeliveryCommitResult Success()
        {
            return new PluginWeb_DeliveryCommitResult
            {
                CommitSuccess = true,
                ShowGenericError = false,
                UserFriendlyMessage = string.Empty
            };
        }

        /// <summary>
        /// Critical failure sets ShowGenericError and leaves the message empty instead of supplying
        /// text.
        /// </summary>
        public static PluginWeb_DeliveryCommitResult FailedCritical()
        {
            return new PluginWeb_DeliveryCommitResult
            {
                CommitSuccess = false,
                ShowGenericError = true,
                UserFriendlyMessage = string.Empty
            };
        }

        /// <summary>
        /// Plain failure keeps ShowGenericError false; with no argument the message is empty, and a
        /// null argument is stored as null.
        /// </summary>
        public static PluginWeb_DeliveryCommitResult Failed(string userMessage = "")
        {
            return new PluginWeb_DeliveryCommitResult
            {
                CommitSuccess = false,
                ShowGenericError = false,
                UserFriendlyMessage = userMessage
            };
        }
    }
}
