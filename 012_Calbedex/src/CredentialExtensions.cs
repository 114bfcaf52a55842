using System;
using System.ComponentModel;
using System.Globalization;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;

internal static class CredentialExtensions
{
    /// <summary>
    /// Returns null for null input. When the stored user name is empty, the credential carries
    /// empty user name and password but still keeps the stored domain.
    /// </summary>
    internal static NetworkCredential ToNetworkCredential(this EncryptedCredentials cuValue)
    {
        if (cuValue == null)
        {
            return null;
        }

        var userName = string.Empty;
        var password = string.Empty;
        var userDomain = cuValue.cvt;
        if (!string.IsNullOrEmpty(cuValue.cvy))
        {
            var cuValue2 = cuValue.cvy;
            // Both buffers get two characters beyond the input length, and their capacities are
            // passed as the sizes the native call may write.
            var stringBuilder = new StringBuilder(cuValue.cvy.Length + 2);
            var stringBuilder2 = new StringBuilder(cuValue.cvy.Length + 2);
            var num = (uint)NativeCredentialApi.ParseUserName(cuValue2, stringBuilder, stringBuilder.Capacity,
                stringBuilder2, stringBuilder2.Capacity);
            // Read immediately after the native call, before any other call can overwrite the
            // thread's last error.
            var lastWin32Error = Marshal.GetLastWin32Error();
            switch (num)
            {
                // 1315 means the name could not be split into parts, so the whole input is used as
                // the user name and the password stays empty.
                case 1315u:
                    stringBuilder.Append(cuValue2);
                    break;
                default:
                    // Any other nonzero result throws, carrying the last Win32 error code.
                    if (num != 0u)
                    {
                        throw new Win32Exception(lastWin32Error, string.Format(ResourceStrings.oyp(1900385228), lastWin32Error));
                    }

                    break;
            }

            // The password builder is filled by the native call from the user-name input, not from
            // a separate stored password.
            userName = stringBuilder.ToString();
            password = stringBuilder2.ToString();
        }

        return new NetworkCredential(userName, userDomain, password);
    }
}
