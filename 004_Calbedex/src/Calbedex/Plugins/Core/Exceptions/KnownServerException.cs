/*
 * Turns known server error messages into specific upload exceptions. CheckKnownServerException
 * strips the message prefix, then tests the message against two fixed lists in turn and throws
 * ChangeDuringUploadException or UploadInProgressException, passing on the original message,
 * command and URL. The class is abstract and is used only through its static method.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Calbedex.Plugins.Core.Exceptions
{
    internal abstract class KnownServerException : StorageErrors.AccessDeniedError
    {
        /// <summary>
        /// Greedily matches every leading run that ends in an underscore, so replacing the match
        /// keeps only the text after the last underscore.
        /// </summary>
        private static readonly string regex = @"^([^_]*_)*";
        private static readonly List<string> s_ChangesDuringUploadErrorMsgList = new List<string>
        {
            "CalbedexModuleException_RE_RecurringTasksFilterSet",
            "CalbedexModuleException_WF_MigrationPerformFix",
            "RE_RecurringTasks_TaskFilterUnavailable",
            "Webapp_Projects_RequestFailure_Delete_Header"
        };
        private static readonly List<string> s_UploadInProgressErrorMsgList = new List<string>
        {
            "CalbedexModuleException_EX_UploadInteruptedException",
        };

        /// <summary>
        /// Matching is exact and case-sensitive against the raw or the stripped message. The
        /// change-during-upload list is checked first, so it wins if a message appears in both
        /// lists. The method returns normally when nothing matches.
        /// </summary>
        public static void CheckKnownServerException(string exceptionMsg, XElement command, string url)
        {
            // For example "Prefix_Module_Key" becomes "Key", and a message with no underscore is
            // unchanged; a null message makes Regex.Replace throw ArgumentNullException.
            var formattedMsg = Regex.Replace(exceptionMsg, regex, "");
            CheckKnownChangeDuringUploadExceptions(formattedMsg, exceptionMsg, command, url);
            CheckKnownUploadInProgressExceptions(formattedMsg, exceptionMsg, command, url);
        }

        private static void CheckKnownChangeDuringUploadExceptions(string formattedMsg, string exceptionMsg, XElement command, string url)
        {
            if (s_ChangesDuringUploadErrorMsgList.Contains(formattedMsg) || s_ChangesDuringUploadErrorMsgList.Contains(exceptionMsg))
                throw new ChangeDuringUploadException(exceptionMsg, command, url);
        }
        
        private static void CheckKnownUploadInProgressExceptions(string formattedMsg, string exceptionMsg, XElement command, string url)
        {
            if (s_UploadInProgressErrorMsgList.Contains(formattedMsg) || s_UploadInProgressErrorMsgList.Contains(exceptionMsg))
                throw new UploadInProgressException(exceptionMsg, command, url);
        }
    }
}
