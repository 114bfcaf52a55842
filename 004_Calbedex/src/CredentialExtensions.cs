/*
 * Converts stored key credentials into a NetworkCredential, splitting a qualified user name into
 * user and domain with the Windows credential UI parser.
 */
using System.ComponentModel;
using System.Net;
using System.Text;
using System.Runtime.InteropServices;

internal static class CredentialExtensions
{
    internal static NetworkCredential ToNetworkCredential(this KeyCredentials credentials)
    {
        if (credentials == null)
        {
            // A null input gives a null result rather than an empty credential.
            return null;
        }
        string user = string.Empty;
        string domain = string.Empty;
        if (!string.IsNullOrEmpty(credentials.Username))
        {
            string userName = credentials.Username;

            // Each buffer holds the whole name plus two spare characters, so either part fits
            // whatever the split.
            StringBuilder usernameStringBuilder = new StringBuilder(userName.Length + 2);
            StringBuilder domainStringBuilder = new StringBuilder(userName.Length + 2);

            var result = CredentialNative.CredUIParseUserName(userName,
                usernameStringBuilder,
                usernameStringBuilder.Capacity,
                domainStringBuilder,
                domainStringBuilder.Capacity);

            // The last error is read straight after the native call, before any other call can
            // overwrite it.
            int error = Marshal.GetLastWin32Error();
            if (result == CredentialNative.CredUIResult.InvalidAccountName)
            {
                // A name the parser rejects is kept whole as the user, and the domain stays empty.
                usernameStringBuilder.Append(userName);
            }
            else if (result != CredentialNative.CredUIResult.Success)
            {
                throw new Win32Exception(error, string.Format("Could not parse username, error code {0}", error));
            }

            user = usernameStringBuilder.ToString();
            domain = domainStringBuilder.ToString();
        }

        // An empty or null username yields an empty user and domain, with the password passed
        // through unchanged.
        return new NetworkCredential(user, credentials.Password, domain);
    }
}
