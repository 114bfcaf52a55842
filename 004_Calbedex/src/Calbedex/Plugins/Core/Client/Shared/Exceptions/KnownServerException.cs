/*
 * Turns a raw server error message into a typed exception when it matches a known message. The
 * message is first rewritten with a regex replace. The result is then compared against two static
 * lists, and a match throws ChangeDuringUploadException or UploadInProgressException carrying the
 * unmodified message, command and url. If neither list matches, the call returns normally and the
 * caller keeps handling the error.
 */
namespace Calbedex.Plugins.Core.Client.Shared.Exceptions
{
    internal abstract class KnownServerException : StorageErrors.AccessDeniedError
    {
        private const string RegexPattern = "[0-9]{1,}";

        private static readonly System.Collections.Generic.List<string> s_changesDuringUploadErrorMsgList;

        private static readonly System.Collections.Generic.List<string> s_uploadInProgressErrorMsgList;

        /// <summary>
        /// Fills both lookup lists once, before any static member is first used, so the checks
        /// never see an empty or null list.
        /// </summary>
        static KnownServerException()
        {
            s_changesDuringUploadErrorMsgList = new System.Collections.Generic.List<string>
            {
                StringTable.qlt(-1170373548),
                StringTable.qlt(-1170373493),
                StringTable.qlt(-1170373432),
                StringTable.qlt(-1170372801)
            };
            s_uploadInProgressErrorMsgList = new System.Collections.Generic.List<string>
            {
                StringTable.qlt(-1170372835)
            };
        }

        public static void CheckKnownServerException(string exceptionMsg, System.Xml.Linq.XElement command, string url)
        {
            // Only the rewritten text is used for matching; the exceptions below still receive the
            // original exceptionMsg.
            string formattedMsg = System.Text.RegularExpressions.Regex.Replace(exceptionMsg, StringTable.qlt(-1170372748), StringTable.qlt(-1170372796));
            // The order matters: a throw leaves the method, so if the same text were in both lists
            // only ChangeDuringUploadException would be raised.
            CheckKnownChangeDuringUploadExceptions(formattedMsg, exceptionMsg, command, url);
            CheckKnownUploadInProgressExceptions(formattedMsg, exceptionMsg, command, url);
        }

        private static void CheckKnownChangeDuringUploadExceptions(string formattedMsg, string exceptionMsg, System.Xml.Linq.XElement command, string url)
        {
            // List<string>.Contains uses ordinal, case-sensitive equality, so the rewritten
            // message must equal a list entry exactly.
            if (s_changesDuringUploadErrorMsgList.Contains(formattedMsg))
            {
                throw new ChangeDuringUploadException(exceptionMsg, command, url);
            }
        }

        private static void CheckKnownUploadInProgressExceptions(string formattedMsg, string exceptionMsg, System.Xml.Linq.XElement command, string url)
        {
            if (s_uploadInProgressErrorMsgList.Contains(formattedMsg))
            {
                throw new UploadInProgressException(exceptionMsg, command, url);
            }
        }
    }
}
