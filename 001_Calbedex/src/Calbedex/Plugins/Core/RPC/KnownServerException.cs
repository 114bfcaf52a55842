/*
 * Turns a server error message into a typed exception when it matches a known message.
 * CheckKnownServerException removes the shard exception pattern from the message and compares what
 * remains against two fixed lists. A match throws ChangeDuringUploadException or
 * UploadInProgressException, carrying the unmodified message, the command and the URL. A message
 * matching neither list returns normally and is left to the caller.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;

using Calbedex.Plugins.Core.RPC;
using System.Xml.Linq;

namespace Calbedex.Plugins.Core.RPC
{
    internal abstract class KnownServerException : Exception
    {
        private static readonly string regex = @"Calbedex.Shard.Exceptions.(?<exceptionName>.+)";

        private static readonly List<string> s_ChangesDuringUploadErrorMsgList = new List<string>()
        {
            "Itshouldnotbepossibleforsomebodytomodifythedatawhileitisbeingscanned"
            , "Modeltookfromattemptstointerprettheuploaddata"
            , "RevisionTasksFailed"
            , "Changesareonlyallowedtothefirstrevision"
        };

        private static readonly List<string> s_UploadInProgressErrorMsgList = new List<string>()
        {
            "Previousuploadisnotcompletedyet"
        };

        public static void CheckKnownServerException(string exceptionMsg, XElement command, string url)
        {
            // Each match is deleted from the prefix through the end of its line, captured name
            // included; a message without the prefix passes through unchanged.
            string formattedMsg = Regex.Replace(exceptionMsg, regex, "");

            // The two lists share no entry, so at most one of these calls throws.
            CheckKnownChangeDuringUploadExceptions(formattedMsg, exceptionMsg, command, url);
            CheckKnownUploadInProgressExceptions(formattedMsg, exceptionMsg, command, url);

        }

        private static void CheckKnownChangeDuringUploadExceptions(string formattedMsg, string exceptionMsg, XElement command, string url)
        {
            // Contains compares exact, case-sensitive strings, so extra whitespace or different
            // casing does not match.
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
