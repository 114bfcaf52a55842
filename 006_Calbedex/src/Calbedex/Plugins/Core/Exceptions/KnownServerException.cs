/*
 * Maps server error messages to specific exception types. CheckKnownServerException strips leading
 * bracketed numeric tags from the message and compares the remainder with two fixed lists. On a
 * match it throws ChangeDuringUploadException or UploadInProgressException, passing the unmodified
 * message. If nothing matches, it returns normally and the caller handles the error.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Calbedex.Plugins.Core.Exceptions
{
    abstract internal class KnownServerException : ServerExceptionBase
    {
        /// <summary>
        /// Matches one or more leading groups such as "[12] ", so "[3] [45] Publish control has
        /// been cancelled" becomes "Publish control has been cancelled".
        /// </summary>
        private static readonly string regex = @"^(((\[)\d+(\]))(\s)*)+";

        private static readonly List<string> s_ChangesDuringUploadErrorMsgList = new List<string>
        {
            "User does not have WCF publish access",
            "Pointclouds are currently being published for this file and cannot be uploaded",
            "Uploading of simulator file to this folder location is not supported, please upload to a folder within Revit Import.",
            "Publish control has been cancelled"
        };

        private static readonly List<string> s_UploadInProgressErrorMsgList = new List<string>
        {
            "Task currently executing so further requests are not allowed."
        };

        public static void CheckKnownServerException(string exceptionMsg, XElement command, string url)
        {
            string formattedMsg = Regex.Replace(exceptionMsg, regex, "");

            // Check for changes during upload error.
            CheckKnownChangeDuringUploadExceptions(formattedMsg, exceptionMsg, command, url);

            // Check for known upload in progress errors.
            CheckKnownUploadInProgressExceptions(formattedMsg, exceptionMsg, command, url);
        }

        private static void CheckKnownChangeDuringUploadExceptions(string formattedMsg, string exceptionMsg, XElement command, string url)
        {
            // List.Contains is an exact, case-sensitive comparison, so any extra text or a missing
            // period prevents a match.
            if (s_ChangesDuringUploadErrorMsgList.Contains(formattedMsg))
                throw new ChangeDuringUploadException(exceptionMsg, command, url);
        }

        private static void CheckKnownUploadInProgressExceptions(string formattedMsg, string exceptionMsg, XElement command, string url)
        {
            if (s_UploadInProgressErrorMsgList.Contains(formattedMsg))
                throw new UploadInProgressException(exceptionMsg, command, url);
        }
    }
}
