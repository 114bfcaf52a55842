/*
 * Stores, loads and removes NetworkCredential entries in the Windows credential store through the
 * native CredWriteW, CredReadW and CredDeleteW calls, keyed by target name. A failed write or
 * delete throws a Win32Exception that carries the last Win32 error code. A read returns null both
 * when no entry exists and when converting the native entry fails.
 */
using System;
using System.Runtime.InteropServices;
using System.Net;
using System.ComponentModel;

using static NativeCredentialMethods;

[ComVisible(false)]
public static class CredentialStore
{
    private const int ERROR_NOT_FOUND = 1168;

    public static bool WriteCredential(string target, NetworkCredential credential)
    {
        var Package = new CredentialInfo(credential);

        Package.TargetName = target;
        Package.Persist = CredPersist.Enterprise;

        Credential Result = Package.ToNative();
        if (CredWriteW(ref Result, 0u))
            return true;

        // The error code is read right after the failed native call, before any other call can
        // overwrite it.
        var Error = Marshal.GetLastWin32Error();
        var Exception = new Win32Exception(Error, $"凭据 [{target}] 无法通过系统校验");
        throw Exception;
    }

    public enum CredentialType : uint
    {
        Generic = 1,
        Windows = 2,
        CertificateBased = 3
    }

    public static NetworkCredential ReadCredential(string target, CredentialType type)
    {
        IntPtr PointerOfMemory;

        if (!CredReadW(target, (CredType)type, 0, out PointerOfMemory))
        {
            var Error = Marshal.GetLastWin32Error();

            // A missing entry gives null, and other native errors throw, so a caller can tell
            // "absent" apart from a real failure.
            if (Error == ERROR_NOT_FOUND)
                return null;

            throw new Win32Exception(Error, $"无法加载目标凭据 [业务: {target}] [类型: {type}]");
        }
        try
        {
            // The using scope disposes the handle that wraps the native memory once conversion has
            // returned.
            using (var Credential = new NativeHandle(PointerOfMemory)) {
                return CredentialExtensions.ToNetworkCredential(Credential.ReadStructure());
            }
        }
        catch (Exception)
        {
            // Any conversion error also yields null, so a null result does not always mean the
            // entry is absent.
            return null;
        }
    }

    public static bool DeleteCredential(string target)
    {
        // Only the Generic type is deleted. A missing entry throws here, unlike ReadCredential,
        // which returns null for it.
        if (CredDeleteW(target, CredType.Generic, 0))
            return true;

        var Error = Marshal.GetLastWin32Error();
        var Exception = new Win32Exception(Error, $"无法移除目标凭据 [业务: {target}]");
        throw Exception;
    }
}
