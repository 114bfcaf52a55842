/*
 * Turns raw server error text into typed exceptions. CheckKnownServerException strips a
 * log-pointer phrase from the message, then compares what is left, whole and case-sensitive,
 * against two static lists. A match throws the matching exception with the unstripped message, the
 * command and the URL. No match returns normally.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Calbedex.Plugins.Core.RPC
{
    internal abstract class KnownServerException : FailedException
    {
        /// <summary>
        /// This is a regex pattern, so the brackets are escaped to match literally.
        /// </summary>
        private static readonly string regex = @"Messages can be found in \[Reset Password Log\].";

        private static readonly List<string> s_ChangesDuringUploadErrorMsgList;

        private static readonly List<string> s_UploadInProgressErrorMsgList;

        static KnownServerException()
        {
            // The entry with \r\n matches only text that has that exact line break.
            s_ChangesDuringUploadErrorMsgList = new List<string>
            {
                "Sequence contains no elements",
                "Value cannot be null.\r\nParameter name: source",
                "Sequencer: All sequence tasks executed but no decision was reached",
                "Cannot cast DBNull.Value to type"
            };
            s_UploadInProgressErrorMsgList = new List<string>
            {
                "Prohibition error occured. Message: Unexpected exception while trying to export Rep3D message into web output directory"
            };
        }

        public static void CheckKnownServerException(string exceptionMsg, XElement command, string url)
        {
            var formattedMsg = Regex.Replace(exceptionMsg, regex, "");
            // The change-during-upload list is checked first, so a text in both lists would throw
            // that type. For example, "Sequence contains no elements" matches, but the same text
            // with a trailing space left after stripping does not.
            CheckKnownChangeDuringUploadExceptions(formattedMsg, exceptionMsg, command, url);
            CheckKnownUploadInProgressExceptions(formattedMsg, exceptionMsg, command, url);
        }

        private static void CheckKnownChangeDuringUploadExceptions(string formattedMsg, string exceptionMsg,
            XElement command, string url)
        {
            if (s_ChangesDuringUploadErrorMsgList.Contains(formattedMsg))
                throw new ChangeDuringUploadException(exceptionMsg, command, url);
        }

        private static void CheckKnownUploadInProgressExceptions(string formattedMsg, string exceptionMsg,
            XElement command, string url)
        {
            if (s_UploadInProgressErrorMsgList.Contains(formattedMsg))
                throw new UploadInProgressException(exceptionMsg, command, url);
        }
    }
}
