namespace Calbedex.Plugins.Core.Collab.Share.Frontend
{
    /// <summary>
    /// Holds the result of the pluginWeb_CommitShare frontend method which is passed back to the
    /// UI dialog. The UI displays a generic error box when the pluginWeb_CommitShare failed.
    /// </summary>
    class PluginWeb_ShareCommitResult
    {
        /// <summary>
        /// Success sets CommitSuccess true and the other flags off; FailedCritical sets only
        /// ShowGenericError; Failed sets neither and carries the message.
        /// </summary>
        bool commitSuccess;
        bool showGenericError;
        string userFriendlyMessage;

        public bool CommitSuccess
        {
            get
            {
                return commitSuccess;
            }
            set
            {
                commitSuccess = value;
            }
        }

        public bool ShowGenericError
        {
            get
            {
                return showGenericError;
            }
            set
            {
                showGenericError = value;
            }
        }

        public string UserFriendlyMessage
        {
            get
            {
                return userFriendlyMessage;
            }
            set
            {
                userFriendlyMessage = value;
            }
        }

        /// <summary>
        /// Returns a CommitResult that will result in no errors being shown to the user, and
        /// will close the Commit dialog.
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
        /// Returns a CommitResult that will result in a generic Sync warning box being displayed to the user.
        /// Has no effect on whether the dialog box is closed or not.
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
        /// Returns a CommitResult that will not cause a warning box to be displayed to the user.
        /// However, the message will be displayed in the Status textbox.
        /// </summary>
        public static PluginWeb_ShareCommitResult Failed(string userMessage = "")
        {
            // A caller passing no argument gets an empty message, which the UI shows as an empty
            // status line.
            var result = new PluginWeb_ShareCommitResult()
            {
                CommitSuccess = false,
                ShowGenericError = false
            };

            result.UserFriendlyMessage = userMessage;

            return result;
        }
    }
}
