/*
 * Turns raw server error messages into specific exception types. CheckKnownServerException first
 * normalizes the message so numbers in it don't block a match, then compares the result exactly
 * against two lists of message templates. A match on the change-during-upload list throws
 * ChangeDuringUploadException, and a match on the upload-in-progress list throws
 * UploadInProgressException. Both exceptions carry the original message, the command and the url.
 * When no template matches, the method returns without throwing.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Calbedex.Plugins.Core.Client.Shared.Exceptions
{
	internal abstract class KnownServerException : ServerExceptionBase
	{
		/// <summary>
		/// Templates must hold "x" wherever the server message has digits, because they are
		/// compared against the already normalized text.
		/// </summary>
		private static readonly List<string> s_changesDuringUploadErrorMsgList =
			new List<string>
			{
				// Content from msg as key 
				"The received request does not contain a valid upload request model (x)",
				"Id mapping for policy (x) is missing (x)",
				"The request is invalid, moveEventModel can not be null",
				"Id mapping for policy (x) is missing Source policy id (x) does not exist",
			};

		private static readonly List<string> s_uploadInProgressErrorMsgList =
			new List<string>
			{
				// Content from msg as key 
				"Changes are awaiting upload. Wait for finish upload",
			};

		private const string RegexPattern = @"[0-9]{1,}";

		static KnownServerException()
		{
		}

		public static void CheckKnownServerException(string exceptionMsg, XElement command, string url)
		{
			// Each run of digits becomes one "x", so "policy 12 missing 7" becomes "policy x
			// missing x".
			string formattedMsg = Regex.Replace(exceptionMsg, RegexPattern, "x");

			// The change-during-upload list is checked first, so a throw there ends the call
			// before the second list is checked.
			CheckKnownChangeDuringUploadExceptions(formattedMsg, exceptionMsg, command, url);
			CheckKnownUploadInProgressExceptions(formattedMsg, exceptionMsg, command, url);
		}

		private static void CheckKnownChangeDuringUploadExceptions(string formattedMsg, string exceptionMsg,
			XElement command, string url)
		{
			// List.Contains compares whole strings, case-sensitively and ordinally, so any extra
			// text or different casing means no match.
			if (s_changesDuringUploadErrorMsgList.Contains(formattedMsg))
			{
				throw new ChangeDuringUploadException(exceptionMsg, command, url);
			}
		}

		private static void CheckKnownUploadInProgressExceptions(string formattedMsg, string exceptionMsg,
			XElement command, string url)
		{
			if (s_uploadInProgressErrorMsgList.Contains(formattedMsg))
			{
				throw new UploadInProgressException(exceptionMsg, command, url);
			}
		}
	}
}
