/*
 * Turns a raw server error message into a specific exception. The event-id suffix is stripped, the
 * rest is matched exactly against two fixed lists, and a match throws ChangeDuringUploadException
 * or UploadInProgressException. When nothing matches, the check returns normally.
 */
namespace Calbedex.Plugins.Core.Exceptions
{
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;

    internal abstract class KnownServerException : XmlApiClientBase.ValidationException2
    {
        private static readonly string regex;

        private static readonly List<string> s_ChangesDuringUploadErrorMsgList;

        private static readonly List<string> s_UploadInProgressErrorMsgList;

        static KnownServerException()
        {
            // Matches an optional line break plus "[Event Id: " and 32 lowercase letters or
            // digits, so "Upload in progress\n[Event Id: …]" reduces to "Upload in progress".
            regex = "(\r?\n?)\\[Event Id: [a-z0-9]{32}\\]";
            s_ChangesDuringUploadErrorMsgList = new List<string>
            {
                "Edited between upload",
                "Deleted or blocked",
                "Edited during upload",
                "CAD upload in progress"
            };
            s_UploadInProgressErrorMsgList = new List<string> { "Upload in progress" };
        }

        public static void CheckKnownServerException(string exceptionMsg, XElement command, string url)
        {
            var formattedMsg = Regex.Replace(exceptionMsg, regex, string.Empty);
            // The two lists share no string, so at most one check throws.
            CheckKnownChangeDuringUploadExceptions(formattedMsg, exceptionMsg, command, url);
            CheckKnownUploadInProgressExceptions(formattedMsg, exceptionMsg, command, url);
        }

        private static void CheckKnownChangeDuringUploadExceptions(string formattedMsg, string exceptionMsg, XElement command, string url)
        {
            // List.Contains is an exact, case-sensitive match: extra text or other casing falls
            // through.
            if (s_ChangesDuringUploadErrorMsgList.Contains(formattedMsg))
            {
                // Passes the unstripped message, so the event id stays available to handlers.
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
