/*
 * Checks server error messages against known texts and throws a specific exception when one
 * matches. CheckKnownServerException removes every run of digits, then tests the stripped text
 * against the change-during-upload list and afterwards against the upload-in-progress list. A
 * match throws the related exception, built from the original message, command and url. Unmatched
 * messages return normally.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.Linq;

using Calbedex.Plugins.Core.Exceptions;

namespace Calbedex.Plugins.Core.Exceptions
{
    internal abstract class KnownServerException : XmlApiClient.UnexpectedResponseException
    {
        /// <summary>
        /// Matches each digit run; text around the digits, including spaces, is kept.
        /// </summary>
        private static readonly string regex = @"[0-9]{1,}";
        /// <summary>
        /// Matched by exact, case-sensitive equality with the whole stripped message.
        /// </summary>
        private static readonly List<string> s_ChangesDuringUploadErrorMsgList = new List<string>
            { "Quantity", "Client workflow version", "Version for block", "Group hierarchy" };
        private static readonly List<string> s_UploadInProgressErrorMsgList = new List<string> { "Upload already in progress" };

        public static void CheckKnownServerException(string exceptionMsg, XElement command, string url)
        {
            // Regex will remove values that are not needed (GUIDs and numbers will cause issues)
            var formattedMsg = Regex.Replace(exceptionMsg, regex, string.Empty);

            // If this check throws, the second check never runs, so the first list takes priority.
            CheckKnownChangeDuringUploadExceptions(formattedMsg, exceptionMsg, command, url);
            CheckKnownUploadInProgressExceptions(formattedMsg, exceptionMsg, command, url);
        }

        private static void CheckKnownChangeDuringUploadExceptions(string formattedMsg, string exceptionMsg, XElement command,
            string url)
        {
            if (s_ChangesDuringUploadErrorMsgList.Contains(formattedMsg))
            {
                throw new ChangeDuringUploadException(exceptionMsg, command, url);
            }
        }

        private static void CheckKnownUploadInProgressExceptions(string formattedMsg, string exceptionMsg, XElement command,
            string url)
        {
            if (s_UploadInProgressErrorMsgList.Contains(formattedMsg))
            {
                throw new UploadInProgressException(exceptionMsg, command, url);
            }
        }
    }
}
