/*
 * Maps a raw server error message onto a specific exception type. The message is stripped of its
 * JSON-style wrapper, then compared as a whole, case-sensitively, against fixed lists of known
 * upload failures. CheckKnownServerException is the only entry point. It throws for the first list
 * that matches, passing along the unmodified message, command and URL, and returns normally when
 * nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Calbedex.Plugins.Core.RPC
{
    internal abstract class KnownServerException : Exception
    {
        /// <summary>
        /// Removes a leading {"Message":" and every "}, so {"Message":"Uploading failed due to an
        /// upload already in progress"} is reduced to the bare sentence that List.Contains can
        /// match.
        /// </summary>
        private static readonly string regex = @"(^\{\""Message\"":\"")|(\""\})|(\""\}$)";
        private static readonly List<string> s_ChangesDuringUploadErrorMsgList = new List<string>
        {
            "Uploading failed due to conflict changes during upload.",
            "An invalid file handle token was specified during conversion",
            "Uploading failed due to changes during upload.",
            "Uploading failed due to having less data than expected.",
        };
        private static readonly List<string> s_UploadInProgressErrorMsgList = new List<string>
        {
            "Uploading failed due to an upload already in progress",
        };

        public static void CheckKnownServerException(string exceptionMsg, XElement command, string url)
        {
            var formattedMsg = Regex.Replace(exceptionMsg, regex, "");

            // Change-during-upload messages are tested first. The two lists share no entry, so at
            // most one of these calls throws.
            CheckKnownChangeDuringUploadExceptions(formattedMsg, exceptionMsg, command, url);
            CheckKnownUploadInProgressExceptions(formattedMsg, exceptionMsg, command, url);
        }

        private static void CheckKnownChangeDuringUploadExceptions(string formattedMsg, string exceptionMsg, XElement command, string url)
        {
            if (s_ChangesDuringUploadErrorMsgList.Contains(formattedMsg))
            {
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
