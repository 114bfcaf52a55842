/*
 * Maps some server error messages onto typed exceptions. CheckKnownServerException rewrites the
 * message with a fixed regular expression and compares the result with two fixed lists. A match
 * throws ChangeDuringUploadException or UploadInProgressException, built from the original
 * message, command and URL. With no match, it returns normally.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using ns106;

namespace Calbedex.Plugins.Core.RPC
{
	internal abstract class KnownServerException : aks.aku
	{
		private static readonly string regex;

		private static readonly List<string> s_ChangesDuringUploadErrorMsgList;

		private static readonly List<string> s_UploadInProgressErrorMsgList;

		/// <summary>
		/// The pattern and both lists are filled once here, before any check can run.
		/// </summary>
		static KnownServerException()
		{
			regex = an.bur(1520300570);
			List<string> list = new List<string>();
			list.Add(an.bur(1520300554));
			list.Add(an.bur(1520300579));
			list.Add(an.bur(1520300702));
			list.Add(an.bur(1520300727));
			s_ChangesDuringUploadErrorMsgList = list;
			List<string> list2 = new List<string>();
			list2.Add(an.bur(1520300369));
			s_UploadInProgressErrorMsgList = list2;
		}

		public static void CheckKnownServerException(string exceptionMsg, XElement command, string url)
		{
			string text = Regex.Replace(exceptionMsg, regex, an.bur(1520300394));
			// This check runs first, so a message found in both lists throws
			// ChangeDuringUploadException.
			CheckKnownChangeDuringUploadExceptions(text, exceptionMsg, command, url);
			CheckKnownUploadInProgressExceptions(text, exceptionMsg, command, url);
		}

		private static void CheckKnownChangeDuringUploadExceptions(string formattedMsg, string exceptionMsg, XElement command, string url)
		{
			// Contains needs the rewritten text to equal an entry exactly, including letter case,
			// so extra or differing text does not throw.
			if (!s_ChangesDuringUploadErrorMsgList.Contains(formattedMsg))
			{
				return;
			}
			throw new ChangeDuringUploadException(exceptionMsg, command, url);
		}

		private static void CheckKnownUploadInProgressExceptions(string formattedMsg, string exceptionMsg, XElement command, string url)
		{
			if (!s_UploadInProgressErrorMsgList.Contains(formattedMsg))
			{
				return;
			}
			throw new UploadInProgressException(exceptionMsg, command, url);
		}
	}
}
