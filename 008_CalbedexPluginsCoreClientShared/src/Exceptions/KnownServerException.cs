/*
 * Maps raw server error messages to typed exceptions. CheckKnownServerException normalises the
 * message by replacing each run of digits with "*", then compares the result for exact equality
 * against two fixed lists. A match on the change-during-upload list throws
 * ChangeDuringUploadException and a match on the upload-in-progress list throws
 * UploadInProgressException; both carry the original, unnormalised message. When neither list
 * matches, the method simply returns.
 */
using ServerException = XmlApiClientBase.ValidationException2;

using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Calbedex.Plugins.Core.Client.Shared.Exceptions
{
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public abstract class KnownServerException : ServerException
    {
        private const string RegexPattern = "[0-9]{1,}";

        protected KnownServerException(string result, string msg, XElement command, string url)
            : base(result, msg, command, url, null, null) { }

        public static void CheckKnownServerException(string exceptionMsg, XElement command, string url)
        {
            // Example: "BuildingModel 42 is not linked to 7" becomes "BuildingModel * is not
            // linked to *", which matches the first list entry.
            string formattedMsg = Regex.Replace(exceptionMsg, RegexPattern, "*");
            CheckKnownChangeDuringUploadExceptions(formattedMsg, exceptionMsg, command, url);
            CheckKnownUploadInProgressExceptions(formattedMsg, exceptionMsg, command, url);
        }

        private static void CheckKnownChangeDuringUploadExceptions(string formattedMsg, string exceptionMsg, XElement command, string url)
        {
            // List.Contains is an exact, case-sensitive comparison, so extra text or different
            // casing prevents a match.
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

        /// <summary>
        /// Entries must be written in normalised form, with "*" where the server message carries
        /// numbers.
        /// </summary>
        private static readonly List<string> s_changesDuringUploadErrorMsgList = new List<string>
        {
            "BuildingModel * is not linked to *",
            "Cannot use the current building base, because it is deleted.",
            "Model deleted before/during upload",
            "Model updated during export"
        };

        private static readonly List<string> s_uploadInProgressErrorMsgList = new List<string>()
        {
            "Another upload already in progress"
        };
    }
}
