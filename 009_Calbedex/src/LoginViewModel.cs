/*
 * Wraps the native credential-store calls to save, read and delete named `NetworkCredential`
 * entries. Failed native calls become `Win32Exception`s built from the last Win32 error. A read of
 * a missing entry, or one whose contents fail to convert, returns null instead.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;

internal sealed class FlowSettings : FileOperationResult
{
    public bool UseNewFlow { get; set; }
}

public static class NativeCredentials
{
    /// <summary>
    /// Lets `ReadCredential` tell a missing entry apart from a real failure.
    /// </summary>
    private const int ErrorNotFound = 1168;

    /// <summary>
    /// These values are cast straight to `CredentialNativeMethods.CredentialKind` in
    /// `ReadCredential`, so their numbers must match that type.
    /// </summary>
    public enum CredentialKind : uint
    {
        Generic = 1,
        Windows = 2,
        CertificateBased = 3
    }

    public static bool StoreCredential(string name, NetworkCredential creds)
    {
        // The initializer runs after the constructor, so `userName` ends up as the `name` argument
        // whatever the constructor set from `creds`.
        var blob = new CredentialBlob(creds)
        {
            userName = name,
            credentialType = CredentialNativeMethods.CredentialType.Enterprise
        };
        var cred = blob.ToNative();

        // Never returns false; a failed write throws instead.
        if (CredentialNativeMethods.CredWriteW(ref cred, 0))
        {
            return true;
        }
        else
        {
            // Read the error right after the failed call, before another native call can overwrite
            // it.
            var errorCode = Marshal.GetLastWin32Error();
            throw new System.ComponentModel.Win32Exception(errorCode, $"Failed to save credential. Error: {errorCode}, Name: {name}");
        }
    }

    public static NetworkCredential? ReadCredential(string name, CredentialKind type)
    {
        if (CredentialNativeMethods.CredReadW(name, (CredentialNativeMethods.CredentialKind)type, 0, out var credentialPtr))
        {
            try
            {
                // The handle is disposed whether or not conversion succeeds. Any exception in
                // reading or converting makes the method return null.
                using var credential = new NativeStructHandle(credentialPtr);
                return credential.ReadStructure().ToNetworkCredential();
            }
            catch (Exception) { return null; }
        }
        else
        {
            var errorCode = Marshal.GetLastWin32Error();
            if (errorCode == ErrorNotFound) return null;
            throw new System.ComponentModel.Win32Exception(errorCode, $"Failed to get credential. Error: {errorCode}, Name: {name}, Type: {type}");
        }
    }

    public static bool RemoveCredential(string name)
    {
        // Deletes only an entry of the Generic kind under this name; other kinds are not targeted.
        if (CredentialNativeMethods.CredDeleteW(name, CredentialNativeMethods.CredentialKind.Generic, 0))
        {
            return true;
        }
        else
        {
            var errorCode = Marshal.GetLastWin32Error();
            throw new System.ComponentModel.Win32Exception(errorCode, $"Failed to remove credential. Error: {errorCode}, Name: {name}");
        }
    }
}
