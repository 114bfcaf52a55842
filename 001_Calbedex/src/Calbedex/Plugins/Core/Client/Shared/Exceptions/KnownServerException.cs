/*
 * Turns a server error message into a specific exception where it recognises one.
 * CheckKnownServerException first removes every run of digits from the message. It then compares
 * the result against two fixed message lists: a match throws ChangeDuringUploadException or
 * UploadInProgressException, built from the original message, the command and the url. If nothing
 * matches, the method returns normally and the caller keeps handling the error.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Calbedex.Plugins.Core.Client.Shared.Exceptions
{
    internal abstract class KnownServerException : XmlApiClient.UnexpectedResponseException
    {
        /// <summary>
        /// One or more consecutive digits; only the digits are removed, so "Block 12 failed"
        /// becomes "Block  failed" with both spaces kept.
        /// </summary>
        private const string RegexPattern = @"[0-9]{1,}";

        /// <summary>
        /// List.Contains is an exact, case-sensitive comparison against the whole stripped message,
        /// not a substring search.
        /// </summary>
        private static readonly List<string> s_changesDuringUploadErrorMsgList = new List<string>
            { "Quantity", "Client workflow version", "Version for block", "Group hierarchy" };

        private static readonly List<string> s_uploadInProgressErrorMsgList =
            new List<string> { "Upload already in progress" };

        public static void CheckKnownServerException(string exceptionMsg, XElement command, string url)
        {
            // Regex will remove values that are not needed (GUIDs and numbers will cause issues)
            string formattedMsg = Regex.Replace(exceptionMsg, RegexPattern, string.Empty);

            // The change-during-upload check runs first; if it throws, the upload-in-progress
            // check never runs.
            CheckKnownChangeDuringUploadExceptions(formattedMsg, exceptionMsg, command, url);
            CheckKnownUploadInProgressExceptions(formattedMsg, exceptionMsg, command, url);
        }

        private static void CheckKnownChangeDuringUploadExceptions(string formattedMsg, string exceptionMsg,
            XElement command,
            string url)
        {
            if (s_changesDuringUploadErrorMsgList.Contains(formattedMsg))
            {
                throw new ChangeDuringUploadException(exceptionMsg, command, url);
            }
        }

        private static void CheckKnownUploadInProgressExceptions(string formattedMsg, string exceptionMsg,
            XElement command,
            string url)
        {
            if (s_uploadInProgressErrorMsgList.Contains(formattedMsg))
            {
                throw new UploadInProgressException(exceptionMsg, command, url);
            }
        }
    }
}
