/*
 * Turns raw server error text into typed exceptions. CheckKnownServerException rewrites the
 * message with a regex replace, then looks the result up in two fixed lists that the static
 * constructor loads from resources. A match throws ChangeDuringUploadException or
 * UploadInProgressException carrying the unmodified message, the command and the URL, and no match
 * returns normally.
 */
namespace Calbedex.Plugins.Core.Client.Shared.Exceptions
{
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;

    internal abstract class KnownServerException : Errors.ApiException
    {
        private const string RegexPattern = "[0-9]{1,}";

        private static readonly List<string> s_changesDuringUploadErrorMsgList;

        private static readonly List<string> s_uploadInProgressErrorMsgList;

        static KnownServerException()
        {
            // List.Contains uses ordinal string equality, so a formatted message must match one of
            // these entries exactly, including case and whitespace.
            s_changesDuringUploadErrorMsgList = 
                new List<string>
                {
                    ResourceStringLoader.LookupString(1372533896),
                    ResourceStringLoader.LookupString(1372533847),
                    ResourceStringLoader.LookupString(1372533780),
                    ResourceStringLoader.LookupString(1372534755)
                };

            s_uploadInProgressErrorMsgList = 
                new List<string>
                {
                    ResourceStringLoader.LookupString(1372534721)
                };
        }

        /// <summary>
        /// The change-during-upload check runs first, so a text found in both lists would raise
        /// ChangeDuringUploadException. A null exceptionMsg makes Regex.Replace throw
        /// ArgumentNullException before either check.
        /// </summary>
        public static void CheckKnownServerException(string exceptionMsg, XElement command, string url)
        {
            // Pattern and replacement both come from resources; only the lookups use formattedMsg.
            string formattedMsg = Regex.Replace(exceptionMsg, ResourceStringLoader.LookupString(1372534696), ResourceStringLoader.LookupString(1372534680));
            CheckKnownChangeDuringUploadExceptions(formattedMsg, exceptionMsg, command, url);
            CheckKnownUploadInProgressExceptions(formattedMsg, exceptionMsg, command, url);
        }

        private static void CheckKnownChangeDuringUploadExceptions(string formattedMsg, string exceptionMsg, XElement command, string url)
        {
            if (s_changesDuringUploadErrorMsgList.Contains(formattedMsg))
            {
                throw new ChangeDuringUploadException(exceptionMsg, command, url);
            }
        }

        private static void CheckKnownUploadInProgressExceptions(string formattedMsg, string exceptionMsg, XElement command, string url)
        {
            if (s_uploadInProgressErrorMsgList.Contains(formattedMsg))
            {
                throw new UploadInProgressException(exceptionMsg, command, url);
            }
        }
    }
}
