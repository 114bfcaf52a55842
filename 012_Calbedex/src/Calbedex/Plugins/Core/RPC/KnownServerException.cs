/*
 * Turns specific server error messages into typed exceptions. CheckKnownServerException normalises
 * the message once, then runs two static list lookups in a fixed order, and each lookup throws on
 * a hit. If neither list matches, the method returns normally and the caller keeps handling the
 * original error.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Calbedex.Plugins.Core.RPC
{
    internal abstract class KnownServerException : ServerException
    {
        /// <summary>
        /// Captures a bracketed tag, a four-digit code, free text, and a suffix of eight
        /// alphanumerics plus one to three digits, for example "[Tag]-1234-text-abcd1234-12.rfa".
        /// </summary>
        private static readonly string regex = "(\\[[a-zA-Z0-9]*\\])-(\\d{4})-(.*)(-[a-zA-Z0-9]{8}-\\d{1,3})";
        /// <summary>
        /// Entries are compared whole and case-sensitively against the normalised message and
        /// against the raw one.
        /// </summary>
        private static readonly List<string> s_ChangesDuringUploadErrorMsgList = new List<string>
        {
            @"[Calbedex]-0200-Library Carries floor plan-53ba6319-1.rfa",
            @"[Calbedex]-0200-AZH Construction Site SKETCHUP-53ba6319-1.skp",
            @"[Calbedex]-0200-Library Carries floor plan-d05eb5e9-1.rfa",
            @"[Calbedex]-0200-AZH Construction Site SKETCHUP-d05eb5e9-1.skp"
        };
        private static readonly List<string> s_UploadInProgressErrorMsgList = new List<string>
        {
            @"[Calbedex]-0200-Library Carries floor plan-53ba6319-1.rfa"
        };

        public static void CheckKnownServerException(string exceptionMsg, XElement command, string url)
        {
            // Each whole match, including the free text and the suffix, becomes tag-code-XXXXXXXX,
            // and any text after the match is kept. The example above yields
            // "[Tag]-1234-XXXXXXXX.rfa", and a message with no match is returned unchanged.
            var formattedMsg = Regex.Replace(exceptionMsg, regex, "$1-$2-XXXXXXXX");
            // Runs first, so a message found in both lists raises ChangeDuringUploadException.
            CheckKnownChangeDuringUploadExceptions(formattedMsg, exceptionMsg, command, url);
            CheckKnownUploadInProgressExceptions(formattedMsg, exceptionMsg, command, url);
        }

        /// <summary>
        /// If the formatted msg is known for ChangeDuringUploadException within the list then a ChangeDuringUploadException is thrown.
        /// </summary>
        /// <exception cref="ChangeDuringUploadException"></exception>
        private static void CheckKnownChangeDuringUploadExceptions(string formattedMsg, string exceptionMsg, XElement command, string url)
        {
            if (s_ChangesDuringUploadErrorMsgList.Contains(formattedMsg) || s_ChangesDuringUploadErrorMsgList.Contains(exceptionMsg))
            {
                throw new ChangeDuringUploadException(exceptionMsg, command, url);
            }
        }
        /// <summary>
        /// Unlike the previous check, this one compares only the normalised message.
        /// </summary>
        private static void CheckKnownUploadInProgressExceptions(string formattedMsg, string exceptionMsg, XElement command, string url)
        {
            if (s_UploadInProgressErrorMsgList.Contains(formattedMsg))
            {
                throw new UploadInProgressException(exceptionMsg, command, url);
            }
        }
    }
}
