/*
 * Static helpers write, read and delete entries in the native credential store through
 * NativeCredentials. Write and delete throw Win32Exception carrying the last native error. Read
 * returns null for error 1168 or when the stored data cannot be converted, and throws for any
 * other read error.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Runtime.InteropServices;

[ComVisible(false)]
public static class NetworkCredentialNative
{
    public static bool WriteCredential(string target, NetworkCredential credential)
    {
        var targetSafe = new CredentialSource(credential);
        targetSafe.TargetName = target;
        // Every write uses Enterprise persistence, and the target argument replaces whatever
        // target name CredentialSource set.
        targetSafe.Persist = NativeCredentials.NativeCredentialKind.Enterprise;

        var output = targetSafe.ToCredentialData();
        if (NativeCredentials.WriteCredential(ref output, 0)) {
            return true;
        }

        int error = Marshal.GetLastWin32Error();
        throw new Win32Exception(error,
            string.Format(StringResolver.ResolveString(-1736853953), error, target));
    }

    public static NetworkCredential ReadCredential(string target, CredentialType credentialType)
    {
        // The cast relies on CredentialType's numeric values matching the native credential type
        // values.
        if (!NativeCredentials.ReadCredential(target, (NativeCredentials.NativeCredentialType)credentialType, 0, out IntPtr cred)) {
            int error = Marshal.GetLastWin32Error();
            if (error == 1168) {
                return null;
            }

            throw new Win32Exception(error,
                string.Format(StringResolver.ResolveString(-1736853941), error, target, credentialType));
        }

        try {
            // The handle is disposed once its data has been converted into a NetworkCredential.
            using (var credential = new CredentialHandle(cred)) {
                var credentialData = credential.GetCredential();
                return NetworkCredentialExtensions.ToNetworkCredential(credentialData);
            }
        } catch (Exception) {
            // A conversion failure is reported the same way as a missing credential, so callers
            // cannot tell the two apart.
            return null;
        }
    }

    public static bool DeleteCredential(string target)
    {
        // Delete always uses the Generic type, so only entries stored under that type can be
        // removed through this method.
        if (NativeCredentials.DeleteCredential(target, (NativeCredentials.NativeCredentialType)CredentialType.Generic, 0)) {
            return true;
        }

        int error = Marshal.GetLastWin32Error();
        throw new Win32Exception(error, string.Format(StringResolver.ResolveString(-1736854037), error, target));
    }

    public enum CredentialType : uint
    {
        Generic = 1,
        Windows = 2,
        CertificateBased = 3,
    }
}
