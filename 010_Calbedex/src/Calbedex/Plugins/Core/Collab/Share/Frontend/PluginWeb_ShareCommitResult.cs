/*
 * Result of a share commit, built through three factories with the same rules as the delivery
 * result. Success returns CommitSuccess true, FailedCritical returns a generic error with no
 * message, and Failed returns the caller's message.
 */
using Calbedex.Plugins.Core.Shared.Compatibility;

namespace Calbedex.Plugins.Core.Collab.Share.Frontend
{
    internal class PluginWeb_ShareCommitResult
    {
        public bool CommitSuccess { get; set; }

        public bool ShowGenericError { get; set; }

        public string UserFriendlyMessage { get; set; }

        public static PluginWeb_ShareCommitResult Success()
        {
            var data = new PluginWeb_ShareCommitResult()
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
        public static PluginWeb_ShareCommitResult FailedCritical()
        {
            var data = new PluginWeb_ShareCommitResult()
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
        public static PluginWeb_ShareCommitResult Failed(string userMessage = "")
        {
            var data = new PluginWeb_ShareCommitResult()
            {
                CommitSuccess = false,
                ShowGenericError = false,
            };
            data.UserFriendlyMessage = userMessage;
            return data;
        }
    }
}
