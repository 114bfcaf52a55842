/*
 * Turns a CredentialInfo into a NetworkCredential. The stored password is passed through
 * unchanged, and the stored user name is split into user and domain with the Windows
 * CredUIParseUserNameW call.
 */
using System.ComponentModel;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;

internal static class CredentialExtensions
{
	internal static NetworkCredential ToNetworkCredential(this CredentialInfo credential)
	{
		// A null credential yields null rather than an empty NetworkCredential.
		if (credential == null)
		{
			return null;
		}
		string userName = string.Empty;
		string domain = string.Empty;
		string password = credential.mxl;
		// With no user name, both user and domain stay empty strings but the password is still
		// carried over.
		if (!string.IsNullOrEmpty(credential.mxq))
		{
			string fullUserName = credential.mxq;
			// Each buffer holds the input length plus two; either extracted part is a piece of the
			// input, so it fits, and Capacity is passed as the limit.
			StringBuilder stringBuilder = new StringBuilder(credential.mxq.Length + 2);
			StringBuilder stringBuilder2 = new StringBuilder(credential.mxq.Length + 2);
			NativeCredentialMethods.Win32Result result = NativeCredentialMethods.CredUIParseUserNameW(fullUserName, stringBuilder, stringBuilder.Capacity, stringBuilder2, stringBuilder2.Capacity);
			// The error code is read straight after the native call, before any other call can
			// overwrite it.
			int lastWin32Error = Marshal.GetLastWin32Error();
			if (result == NativeCredentialMethods.Win32Result.InvalidAccountName)
			{
				stringBuilder.Append(fullUserName);
			}
			else if (result != NativeCredentialMethods.Win32Result.Success)
			{
				// Any other failure throws, carrying the saved Win32 error code.
				throw new Win32Exception(lastWin32Error, $"Die Zugangsdaten konnten nicht sicher gelesen werden! Fehler: {lastWin32Error}");
			}
			userName = stringBuilder.ToString();
			domain = stringBuilder2.ToString();
		}
		return new NetworkCredential(userName, password, domain);
	}
}
