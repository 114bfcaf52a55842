/*
 * Turns a raw server error message into a specific exception type. CheckKnownServerException first
 * replaces every run of digits with "[Number]", so messages that differ only in ids can match the
 * resource templates. It then checks the normalized text against two static lists and throws
 * ChangeDuringUploadException or UploadInProgressException with the original message, command and
 * url. If nothing matches it returns normally, and the caller must handle that case.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Calbedex.Plugins.Core.Client.Shared.Compatibility;
using Calbedex.Plugins.Core.Shared.Exceptions;

namespace Calbedex.Plugins.Core.Client.Shared.Exceptions
{
    internal abstract class KnownServerException : ServerExceptionBase
    {
        /// <summary>
        /// Matches one or more consecutive ASCII digits, so "row 12 of 305" becomes "row [Number]
        /// of [Number]".
        /// </summary>
        private const string RegexPattern = @"[0-9]{1,}";

        /// <summary>
        /// List.Contains matches only when a resource string equals the whole normalized message,
        /// with the same case and the same "[Number]" placeholders.
        /// </summary>
        private static readonly List<string> s_changesDuringUploadErrorMsgList = new List<string>()
        {
            ClientBuildResources.Server_message_adding_object_to_ChangeSet_that_failed_due_to_error,
            ClientBuildResources.Server_message_removing_object_from_ChangeSet_that_failed_due_to_error,
            ClientBuildResources.Server_message_not_in_ChangeSet,
            ClientBuildResources.Server_message_cannot_create_change_for_object,
        };

        private static readonly List<string> s_uploadInProgressErrorMsgList = new List<string>()
        {
            ClientBuildResources.Server_message_already_executing_commit_ChangeSet
        };

        /// <summary>
        /// A null exceptionMsg makes Regex.Replace throw ArgumentNullException before either check
        /// runs.
        /// </summary>
        public static void CheckKnownServerException(string exceptionMsg, XElement command, string url)
        {

            //Regexp to replace numbers
            string formattedMsg = Regex.Replace(exceptionMsg, RegexPattern, @"[Number]");

            //First check for ChangesDuringUploadException
            CheckKnownChangeDuringUploadExceptions(formattedMsg, exceptionMsg, command, url);

            //Then check for UploadInProgressException
            CheckKnownUploadInProgressExceptions(formattedMsg, exceptionMsg, command, url);

        }

        private static void CheckKnownChangeDuringUploadExceptions(string formattedMsg, string exceptionMsg, XElement command, string url)
        {
            if (s_changesDuringUploadErrorMsgList.Contains(formattedMsg))
            {
                // Passes on the original message with its digits, not formattedMsg.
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
