/*
 * Turns known server error messages into specific exceptions. The static constructor loads a
 * pattern and two message lists once. CheckKnownServerException replaces pattern matches in the
 * message and looks the result up in each list by exact, case-sensitive equality. On a match it
 * throws with the original message, command and URL, and unmatched text returns without throwing.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Calbedex.Plugins.Core.RPC
{
	internal abstract class KnownServerException : ServerExceptionBase
	{
		private static readonly string regex;

		private static readonly List<string> s_ChangesDuringUploadErrorMsgList;

		private static readonly List<string> s_UploadInProgressErrorMsgList;

		static KnownServerException()
		{
			KnownServerException.regex = Localizer.jqx(-1912672107);
			List<string> list = new List<string>();
			list.Add(Localizer.jqx(-1912672123));
			list.Add(Localizer.jqx(-1912672084));
			list.Add(Localizer.jqx(-1912672239));
			list.Add(Localizer.jqx(-1912672200));
			List<string> list2 = new List<string>();
			list2.Add(Localizer.jqx(-1912671266));
			KnownServerException.s_ChangesDuringUploadErrorMsgList = list;
			KnownServerException.s_UploadInProgressErrorMsgList = list2;
		}

		public static void CheckKnownServerException(string exceptionMsg, XElement command, string url)
		{
			// Normalizing first lets messages that differ only where the pattern matches hit a
			// single list entry; a null message makes Regex.Replace throw ArgumentNullException.
			string formattedMsg = Regex.Replace(exceptionMsg, KnownServerException.regex, Localizer.jqx(-1912671259));
			// This check runs before the upload-in-progress check, so text that appears in both
			// lists raises ChangeDuringUploadException.
			KnownServerException.CheckKnownChangeDuringUploadExceptions(formattedMsg, exceptionMsg, command, url);
			KnownServerException.CheckKnownUploadInProgressExceptions(formattedMsg, exceptionMsg, command, url);
		}

		private static void CheckKnownChangeDuringUploadExceptions(string formattedMsg, string exceptionMsg, XElement command, string url)
		{
			if (KnownServerException.s_ChangesDuringUploadErrorMsgList.Contains(formattedMsg))
			{
				throw new ChangeDuringUploadException(exceptionMsg, command, url);
			}
		}

		private static void CheckKnownUploadInProgressExceptions(string formattedMsg, string exceptionMsg, XElement command, string url)
		{
			if (KnownServerException.s_UploadInProgressErrorMsgList.Contains(formattedMsg))
			{
				throw new UploadInProgressException(exceptionMsg, command, url);
			}
		}
	}
}
