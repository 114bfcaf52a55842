namespace Calbedex.Plugins.Core.Collab.Delivery.Frontend
{
    public class PluginWeb_DeliveryCommitResult
    {
        public bool CommitSuccess { get; set; }

        /// <summary>
        /// Used so we only show the generic error message when we don't
        /// have a user friendly error message. This means we don't lose
        /// any useful context from the exception
        /// </summary>
        public bool ShowGenericError { get; set; }

        public string UserFriendlyMessage { get; set; }

        /// <summary>
        /// A successful commit has no message and no generic error.
        /// </summary>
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
        /// Use this when there is no user-friendly text. The page then shows its generic error.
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
        /// With the default empty message the page gets neither a generic error nor specific text,
        /// so callers should pass a message.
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
