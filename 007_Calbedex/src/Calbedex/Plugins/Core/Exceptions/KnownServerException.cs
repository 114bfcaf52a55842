/*
 * Turns raw server error messages into specific exception types. Parts of the message that match a
 * URL pattern are first replaced by a placeholder. The result is then compared whole against two
 * lists of known texts. A match throws ChangeDuringUploadException or UploadInProgressException
 * with the unaltered message, command and URL. If nothing matches, the call returns normally.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Calbedex.Plugins.Core.Exceptions
{
    internal abstract class KnownServerException : Errors.ApiException
    {
        private static readonly string regex = Strings.RegexhttpwwwruFormattedUrl;

        private static readonly List<string> s_ChangesDuringUploadErrorMsgList = new List<string>
        {
            Strings.TheFolderDestinationWasRenamedDuringTheOperation,
            Strings.UnableToUpdateExternalIdsThisModelMightBeCorrupted,
            Strings.SessionNotValidated,
            "\nCould not validate JWT token:\nUnable to connect to session server: 400 (Bad Request) - Validation error: Not a valid UUID"
        };
        
        private static readonly List<string> s_UploadInProgressErrorMsgList = new List<string>
        {
            "An upload is already in progress for this project Scene"
        };

        public static void CheckKnownServerException(string exceptionMsg, XElement command, string url)
        {
            // Only the masked text is used for matching; the exceptions still receive the original
            // message.
            string formattedMsg = Regex.Replace(exceptionMsg, regex, "[FORMATTED_URL]");
            // Change-during-upload is checked first, so a message in both lists throws that
            // exception.
            CheckKnownChangeDuringUploadExceptions(formattedMsg, exceptionMsg, command, url);
            CheckKnownUploadInProgressExceptions(formattedMsg, exceptionMsg, command, url);
        }

        private static void CheckKnownChangeDuringUploadExceptions(string formattedMsg, string exceptionMsg, XElement command, string url)
        {
            // Contains compares whole strings case-sensitively, so extra text or different casing
            // around a known message prevents a match.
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
