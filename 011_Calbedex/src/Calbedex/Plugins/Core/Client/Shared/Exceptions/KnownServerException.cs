/*
 * Maps server error text onto specific exception types. CheckKnownServerException first replaces
 * each run of digits in the message with "x", then compares the result against two fixed lists. On
 * a match it throws the matching exception, which carries the unaltered message, command and url.
 * With no match it returns normally, leaving the caller to handle the error further.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.Linq;

#nullable enable

namespace Calbedex.Plugins.Core.Client.Shared.Exceptions
{
    /// <summary>
    /// Checks if errors thrown from server are a known exception type.
    /// </summary>
    internal abstract class KnownServerException : ServerExceptionBase
    {
        /// <summary>
        /// Matches one or more consecutive digits; for example "SimpleLockRpc::keepalive 12"
        /// becomes "SimpleLockRpc::keepalive x".
        /// </summary>
        private const string RegexPattern = @"[0-9]{1,}";

        private static readonly List<string> s_changesDuringUploadErrorMsgList = new List<string>
        {
            @"SimpleLockRpc::cancelCheckoutObjects",
            @"SimpleLockRpc::checkoutObjects",
            @"SimpleLockRpc::keepalive",
            @"SimpleLockRpc::updateObjects",
        };

        private static readonly List<string> s_uploadInProgressErrorMsgList = new List<string>
        {
            @"SimpleLockRpc::beginForceLocking",
        };

        public static void CheckKnownServerException(string exceptionMsg, XElement command, string url)
        {
            // A whole-string, case-sensitive list lookup follows, so a message matches only if it
            // equals an entry after this replacement.
            var formattedMsg = Regex.Replace(exceptionMsg, RegexPattern, "x");

            // Change-during-upload is checked first; a matching check throws, so the second check
            // is then skipped.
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
