/*
 * Result of a delivery commit, built through three factories. Success returns CommitSuccess true.
 * FailedCritical sets ShowGenericError and no message. Failed clears ShowGenericError and carries
 * the caller's message.
 */
using Calbedex.Plugins.Core.Shared.Compatibility;

namespace Calbedex.Plugins.Core.Collab.Delivery.Frontend
{
    public class PluginWeb_DeliveryCommitResult
    {
        public bool CommitSuccess { get; set; }

        public bool ShowGenericError { get; set; }

        public string UserFriendlyMessage { get; set; }

        public static PluginWeb_DeliveryCommitResult Success()
        {
            var data = new PluginWeb_DeliveryCommitResult()
            {
                CommitSuccess = true,
                ShowGenericError = false,
                UserFriendlyMessage = string.Empty,
            };
            return data;
        }      
      
        /// <summary>
        /// This is the only factory that sets ShowGenericError to true. The message is left empty.
        /// </summary>
        public static PluginWeb_DeliveryCommitResult FailedCritical()
        {
            var data = new PluginWeb_DeliveryCommitResult()
            {
                CommitSuccess = false,
                ShowGenericError = true,
                UserFriendlyMessage = string.Empty,
            };
            return data;
        }

        /// <summary>
        /// The default is an empty string. A null argument is stored as null, whereas the other
        /// factories always store string.Empty.
        /// </summary>
        public static PluginWeb_DeliveryCommitResult Failed(string userMessage = "")
        {
            var data = new PluginWeb_DeliveryCommitResult()
            {
                CommitSuccess = false,
                ShowGenericError = false,
            };
            data.UserFriendlyMessage = userMessage;
            return data;
        }
    }
}
