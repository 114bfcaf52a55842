/*
 * Turns selected server error messages into two specific exception types. The static constructor
 * fills two lists of known messages and a regex pattern, all fetched from EncryptedStrings.Get by
 * numeric key. CheckKnownServerException rewrites the incoming message with that pattern, then
 * compares the result against each list in turn and throws on the first exact match; if nothing
 * matches it returns normally and the caller carries on.
 */
namespace Calbedex.Plugins.Core.RPC
{
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;

    internal abstract class KnownServerException : ServerException
    {
        /// <summary>
        /// Pattern applied to every incoming message before lookup, so list entries must be stored
        /// in their post-replacement form.
        /// </summary>
        private static readonly string regex;
        private static readonly List<string> s_ChangesDuringUploadErrorMsgList;
        private static readonly List<string> s_UploadInProgressErrorMsgList;

        /// <summary>
        /// Runs once before first use of the class, so both lists and the pattern are ready before
        /// any check runs.
        /// </summary>
        static KnownServerException()
        {
            List<string> list = new List<string>();
            list.Add(EncryptedStrings.Get(1375113533));
            list.Add(EncryptedStrings.Get(1375113492));
            list.Add(EncryptedStrings.Get(1375113641));
            list.Add(EncryptedStrings.Get(1375113600));
            s_ChangesDuringUploadErrorMsgList = list;
            List<string> list2 = new List<string>();
            list2.Add(EncryptedStrings.Get(1375113830));
            s_UploadInProgressErrorMsgList = list2;
            regex = EncryptedStrings.Get(1375113517);
        }

        public static void CheckKnownServerException(string exceptionMsg, XElement command, string url)
        {
            // Regex.Replace throws ArgumentNullException when exceptionMsg is null, so callers
            // must pass a non-null message.
            string formattedMsg = Regex.Replace(exceptionMsg, regex, EncryptedStrings.Get(1375113821));
            // The change-during-upload list is checked first, so a message present in both lists
            // raises ChangeDuringUploadException.
            CheckKnownChangeDuringUploadExceptions(formattedMsg, exceptionMsg, command, url);
            CheckKnownUploadInProgressExceptions(formattedMsg, exceptionMsg, command, url);
        }

        private static void CheckKnownChangeDuringUploadExceptions(string formattedMsg, string exceptionMsg, XElement command, string url)
        {
            // List.Contains uses exact, case-sensitive string equality, so a message differing by
            // one character after replacement does not match and nothing is thrown.
            if (s_ChangesDuringUploadErrorMsgList.Contains(formattedMsg))
            {
                // The exception gets the original message, not the rewritten one, along with the
                // command and URL.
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
