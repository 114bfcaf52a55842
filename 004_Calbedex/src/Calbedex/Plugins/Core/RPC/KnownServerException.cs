/*
 * Turns raw server error text into specific exception types. CheckKnownServerException removes
 * brackets, braces, parentheses, regex metacharacters, commas, periods, '#' and all whitespace
 * from the message. It then checks the result for exact equality against each known message
 * stripped the same way. A match throws ChangeDuringUploadException or UploadInProgressException
 * carrying the original message, command and URL. If nothing matches, the method returns without
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Calbedex.Plugins.Core.RPC
{
    internal abstract class KnownServerException : InvalidOperationException
    {
        /// <summary>
        /// Holds the characters that are removed before comparing. For example, "ALTER TABLE ...
        /// REMOVE" becomes "ALTERTABLEREMOVE", so messages that differ only in spacing or
        /// punctuation still match.
        /// </summary>
        private static readonly string regex = @"[\[\]{}()*+?.,\^$|#\s]";

        private static readonly List<string> s_ChangesDuringUploadErrorMsgList = new List<string>
        {
            "No rows were found for one or more in-parameters you passed to the procedure ins_modelUploadBatch_SP",
            "No rows were found for one or more in-parameters you passed to the procedure upd_modelUploadBatch_SP",
            "No rows were found for one or more in-parameters you passed to the procedure upd_modelUploadBatchFile_SP",
            "No rows were found for one or more in-parameters you passed to the procedure ins_modelUploadBatchFile_SP"
        };

        private static readonly List<string> s_UploadInProgressErrorMsgList = new List<string>
        {
            "ALTER TABLE ... REMOVE PARTITIONING failed to drop internal tables"
        };

        public static void CheckKnownServerException(string exceptionMsg, XElement command, string url)
        {
            var formattedMsg = Regex.Replace(exceptionMsg, regex, string.Empty);
            // The change-during-upload list is checked first, and each check throws on a match, so
            // a message found in both lists raises ChangeDuringUploadException.
            CheckKnownChangeDuringUploadExceptions(formattedMsg, exceptionMsg, command, url);
            CheckKnownUploadInProgressExceptions(formattedMsg, exceptionMsg, command, url);
        }

        private static void CheckKnownChangeDuringUploadExceptions(string formattedMsg, string exceptionMsg, XElement command, string url)
        {
            // Known messages are normalized again on every call. The comparison covers the whole
            // message, so any extra text around a known message prevents a match.
            if (s_ChangesDuringUploadErrorMsgList.Select(m => Regex.Replace(m, regex, string.Empty)).Contains(formattedMsg))
            {
                throw new ChangeDuringUploadException(exceptionMsg, command, url);
            }
        }

        private static void CheckKnownUploadInProgressExceptions(string formattedMsg, string exceptionMsg, XElement command, string url)
        {
            if (s_UploadInProgressErrorMsgList.Select(m => Regex.Replace(m, regex, string.Empty)).Contains(formattedMsg))
            {
                throw new UploadInProgressException(exceptionMsg, command, url);
            }
        }
    }
}
