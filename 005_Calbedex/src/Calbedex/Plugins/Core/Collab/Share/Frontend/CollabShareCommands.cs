/*
 * Serves share commands under a fixed command namespace. The share host goes to the shared base
 * for window closing. One command returns the host's init data and another returns the result of
 * the host's submission. Also defines the commit result that the submission produces.
 */
using Calbedex.Plugins.Core.Collab.Infrastructure;

namespace Calbedex.Plugins.Core.Collab.Share.Frontend
{
    // Ignore Spelling: Frontend
    [Frontend]
    internal class CollabShareCommands : AbstractCollabCommands
    {
        /// <summary>
        /// The same object the base holds as a CollabHost, kept typed as ShareHost for its init and
        /// submit calls.
        /// </summary>
        private readonly ShareHost _shareHost;

        internal CollabShareCommands(ShareHost host) : base(host)
        {
            _shareHost = host;
        }

        public override string CommandsNamespace => "commands/plugins/collab/share";

        private PluginWeb_ShareInitData CmdInitShare()
        {
            var initData = _shareHost.GetWebInitData();

            return initData;
        }

        /// <summary>
        /// Returns the host's SubmitData result unchanged, so the success and error flags are set
        /// by the host.
        /// </summary>
        private PluginWeb_ShareCommitResult CmdExecuteShare()
        {
            var commitResult = _shareHost.SubmitData();

            return commitResult;
        }
    }

    /// <summary>
    /// Each instance comes from one of three factories, and only FailedCritical sets
    /// ShowGenericError.
    /// </summary>
    internal class PluginWeb_ShareCommitResult
    {
        public bool CommitSuccess { get; set; }

        /// <summary>
        /// Used so we only show the generic error message when we don't
        /// have a user friendly error message. This means we don't lose
        /// any useful context from the exception
        /// </summary>
        public bool ShowGenericError { get; set; }

        public string UserFriendlyMessage { get; set; }

        public static PluginWeb_ShareCommitResult Success()
        {
            return new PluginWeb_ShareCommitResult
            {
                CommitSuccess = true,
                ShowGenericError = false,
                UserFriendlyMessage = string.Empty
            };
        }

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
        /// Called without an argument, this yields a failure with an empty message and no generic
        /// error flag.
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
