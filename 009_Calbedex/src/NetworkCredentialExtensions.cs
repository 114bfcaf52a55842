/*
 * Turns a stored proxy credential into a NetworkCredential by splitting its target name into user
 * and domain with the Windows credential UI parser. Null input gives null.
 */
using System.ComponentModel;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;

internal static class NetworkCredentialExtensions
{
	internal static NetworkCredential ToNetworkCredential(this CredentialBlob proxy_credentials)
	{
		if (proxy_credentials == null)
		{
			return null;
		}
		string userName = string.Empty;
		string domain = string.Empty;
		string pwd = proxy_credentials.password;
		// With no target name, the user and domain stay empty and only the password is carried.
		if (!string.IsNullOrEmpty(proxy_credentials.targetName))
		{
			string targetName = proxy_credentials.targetName;
			StringBuilder stringBuilder = new StringBuilder(proxy_credentials.targetName.Length + 2);
			StringBuilder stringBuilder2 = new StringBuilder(proxy_credentials.targetName.Length + 2);
			CredentialNativeMethods.CredentialParseResult result = CredentialNativeMethods.CredUIParseUserNameW(targetName, stringBuilder, stringBuilder.Capacity, stringBuilder2, stringBuilder2.Capacity);
			// The error code is read at once, before another call can overwrite it.
			int lastWin32Error = Marshal.GetLastWin32Error();
			switch (result)
			{
			// A name the parser rejects is kept whole as the user name, with an empty domain. Any
			// other failure throws with the captured error code.
			case CredentialNativeMethods.CredentialParseResult.InvalidAccountName:
				stringBuilder.Append(targetName);
				break;
			default:
				throw new Win32Exception(lastWin32Error, string.Format("Failed to decode RProxyCredential.Other. Windows Error: {0}", lastWin32Error));
			case CredentialNativeMethods.CredentialParseResult.Success:
				break;
			}
			userName = stringBuilder.ToString();
			domain = stringBuilder2.ToString();
		}
		return new NetworkCredential(userName, pwd, domain);
	}
}
