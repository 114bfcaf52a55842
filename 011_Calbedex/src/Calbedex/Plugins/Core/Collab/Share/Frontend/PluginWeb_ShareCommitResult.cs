/*
 * Reports how a share commit ended, with the same three fields and three factory methods as the
 * delivery commit result.
 */
namespace Calbedex.Plugins.Core.Collab.Share.Frontend
{
    internal class PluginWeb_ShareCommitResult
    {
        public bool CommitSuccess { get; set; }

        public bool ShowGenericError { get; set; }

        public string UserFriendlyMessage { get; set; }

        /// <summary>
        /// Success carries an empty message rather than null.
        /// </summary>
        public static PluginWeb_ShareCommitResult Success()
        {
            return new PluginWeb_ShareCommitResult
            {
                CommitSuccess = true,
                ShowGenericError = false,
                UserFriendlyMessage = string.Empty
            };
        }

        /// <summary>
        /// Critical failure sets ShowGenericError and leaves the message empty.
        /// </summary>
        public static PluginWeb_ShareCommitResult FailedCritical()
        {
            return new PluginWeb_ShareCommitResult
            {
                CommitSuccess = false,
                ShowGenericError = true,
                UserFriendlyMessage = string.Empty
            };
        }

        /// <summary>
        /// Plain failure keeps ShowGenericError false; with no argument the message is empty, and a
        /// passed null is kept as null.
        /// </summary>
        public static PluginWeb_ShareCommitResult Failed(string userMessage = "")
        {
            return new PluginWeb_ShareCommitResult
            {
                CommitSuccess = false,
                ShowGenericError = false,
                UserFriendlyMessage = userMessage
            };
        }
    }
}
