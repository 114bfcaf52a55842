using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Calbedex.Plugins.Core.Exceptions
{
    /// <summary>
    /// Exceptions that the server sometimes returns and that can be handled by the uploader
    /// Use <see cref="CheckKnownServerException"/> to check for exceptions that are expected,
    /// e.g. if the project is blocked or has moved, otherwise it will return a generic exception
    /// with the actual message from the server.
    /// </summary>
    internal abstract class KnownServerException : ClientExceptionBase
    {
        /// <summary>
        /// Strips any number of repeated wrapper prefixes from the start of the server message, so
        /// only the bare text is left to compare.
        /// </summary>
        private static readonly string regex = @"^(System.InvalidOperationException: )*(UnifiedServerConnector.exe -- ProcessID -- SessionID -- Bad IServiceRequestmessage: System.InvalidOperationException: )*";

        private static readonly List<string> s_ChangesDuringUploadErrorMsgList = new List<string>()
        {
            "Files or views in the project have changed. Please restart the upload.",
            "Select which files or views to upload",
            "Select which files to upload",
            "View has changed. Export cancelled",
        };

        private static readonly List<string> s_UploadInProgressErrorMsgList = new List<string>()
        {
            "Another upload is already in progress. Please wait for this to finish.",
        };

        /// <summary>
        /// Format feedback from server so it can match any of the known error messages
        /// </summary>
        public static void CheckKnownServerException(string exceptionMsg, XElement command, string url)
        {
            // Matching is an exact, case-sensitive string compare after prefix removal, so any
            // extra text makes the message unknown.
            var formattedMsg = Regex.Replace(exceptionMsg, regex, "");

            // Each check throws on a match, so the upload-in-progress check runs only if no
            // change-during-upload message matched. If neither matches, the method returns and the
            // caller handles the error.
            CheckKnownChangeDuringUploadExceptions(formattedMsg, exceptionMsg, command, url);
            CheckKnownUploadInProgressExceptions(formattedMsg, exceptionMsg, command, url);
        }

        private static void CheckKnownChangeDuringUploadExceptions(string formattedMsg, string exceptionMsg, XElement command, string url)
        {
            if (s_ChangesDuringUploadErrorMsgList.Contains(formattedMsg))
            {
                // The unformatted message is what gets passed on, so the exception keeps the
                // server's full text.
                throw new ChangeDuringUploadException(exceptionMsg, command, url);
            }
        }

        private static void CheckKnownUploadInProgressExceptions(string formattedMsg, string exceptionMsg, XElement command, string url)
        {
            if (s_UploadInProgressErrorMsgList.Contains(formattedMsg))
            {
                throw new UploadInProgressException(exceptionMsg, command, url);
            }
        }
    }
}
