/*
 * Turns a raw server error message into a more specific exception. Every run of digits is removed
 * from the message first, so counts or ids inside it do not matter. The result is then compared
 * exactly against two fixed lists of known texts. A match in the change-during-upload list throws
 * ChangeDuringUploadException, and a match in the upload-in-progress list throws
 * UploadInProgressException; if neither matches, the method returns and the caller keeps handling
 * the error itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Calbedex.Plugins.Core.Client.Shared.Exceptions
{
    internal abstract class KnownServerException : XmlApiClientBase.ValidationException2
    {
		private const string RegexPattern = @"[0-9]{1,}";

		/// <summary>
		/// Both lists are filled once by the static constructor and only read afterwards, and none
		/// of their entries contains a digit.
		/// </summary>
		private static readonly List<string> s_changesDuringUploadErrorMsgList;
        private static readonly List<string> s_uploadInProgressErrorMsgList;

        static KnownServerException()
        {
			List<string> novaAtraente = new List<string>();
			novaAtraente.Add("Could not stage uploaded file because it is being updated in another operation.");
			novaAtraente.Add("One or more threads failed to access file because it is changing during the upload process:");
			novaAtraente.Add("The specified linked file was changed during the upload process while in async mode:");
			novaAtraente.Add("Could not overwrite existing file as it has changed during the upload process.");
			s_changesDuringUploadErrorMsgList = novaAtraente;
			List<string> list = new List<string>();
			list.Add("File is being updated in another operation, please try again later.");
			s_uploadInProgressErrorMsgList = list;
		}

        public static void CheckKnownServerException(string exceptionMsg, System.Xml.Linq.XElement command, string url)
        {
            // Example: "...while in async mode:17" becomes "...while in async mode:", which is in
            // the list. Any other leftover character, such as a space before the digits, prevents
            // a match because Contains compares whole strings.
            var formattedMsg = Regex.Replace(exceptionMsg, @"[0-9]{1,}", string.Empty);
            // The first check throws on a match, so the second check only runs when the first list
            // had no match; both exceptions get the unmodified message.
            CheckKnownChangeDuringUploadExceptions(formattedMsg, exceptionMsg, command, url);
            CheckKnownUploadInProgressExceptions(formattedMsg, exceptionMsg, command, url);
        }

        private static void CheckKnownChangeDuringUploadExceptions(string formattedMsg, string exceptionMsg, System.Xml.Linq.XElement command,
            string url)
        {
            if (s_changesDuringUploadErrorMsgList.Contains(formattedMsg))
            {
                throw new ChangeDuringUploadException(exceptionMsg, command, url);
            }
        }

        private static void CheckKnownUploadInProgressExceptions(string formattedMsg, string exceptionMsg, System.Xml.Linq.XElement command,
            string url)
        {
            if (s_uploadInProgressErrorMsgList.Contains(formattedMsg))
            {
                throw new UploadInProgressException(exceptionMsg, command, url);
            }
        }
    }
}
