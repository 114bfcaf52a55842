/*
 * Holds one Windows credential in managed form and converts it to and from the native credential
 * structure. One constructor copies a native record, turning its UTF-16 pointers and FILETIME into
 * strings and a DateTime. The other builds a generic, session-persisted credential from a
 * NetworkCredential. ToNative allocates unmanaged strings for the reverse trip.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;

internal sealed class CredentialBlob
{
    // Fields
    public uint attributes;

    public CredentialNativeMethods.CredentialKind kind;

    public string userName;

    public string description;

    public DateTime lastWritten;

    public uint blobSize;

    public string password;

    public CredentialNativeMethods.CredentialType credentialType;

    public uint reservedFlags;

    public nint handle;

    public string alias;

    public string targetName;

    // Constructors

    internal CredentialBlob(CredentialNativeMethods.NativeCredential p)
    {
        blobSize = p.CredentialBlobSize;
        // CredentialBlobSize counts bytes of UTF-16, so it is halved to get characters: a size of
        // 10 reads 5 characters. Sizes of 2 or less leave password null.
        if (p.CredentialBlobSize > 2u)
        {
            password = Marshal.PtrToStringUni(p.CredentialBlob, (int)p.CredentialBlobSize / 2);
        }
        targetName = Marshal.PtrToStringUni(p.UserName);
        userName = Marshal.PtrToStringUni(p.TargetName);
        alias = Marshal.PtrToStringUni(p.TargetAlias);
        kind = p.CredentialType;
        attributes = p.Flags;
        credentialType = (CredentialNativeMethods.CredentialType)p.Persist;
        try
        {
            // The low half is cast to uint so that a negative int is not sign-extended over the
            // high half. An out-of-range value leaves lastWritten at DateTime.MinValue, which
            // ToNative treats as unset.
            lastWritten = DateTime.FromFileTime((long)p.LastWritten.dwHighDateTime << 32 | (uint)p.LastWritten.dwLowDateTime);
        }
        catch (ArgumentOutOfRangeException)
        {
        }
    }

    public CredentialBlob(NetworkCredential p)
    {
        password = p.Password;
        targetName = string.IsNullOrWhiteSpace(p.Domain)
            ? p.UserName
            : p.Domain + StringTable.kjf(1874120385) + p.UserName;
        // This is the byte count of the UTF-16 password without a terminator, and Password must
        // not be null here.
        blobSize = (uint)Encoding.Unicode.GetBytes(p.Password).Length;
        reservedFlags = 0u;
        handle = IntPtr.Zero;
        description = null;
        alias = null;
        kind = CredentialNativeMethods.CredentialKind.Generic;
        credentialType = CredentialNativeMethods.CredentialType.Session;
    }

    internal CredentialNativeMethods.NativeCredential ToNative()
    {
        CredentialNativeMethods.NativeCredential generated;
        generated = default;
        generated.AttributeCount = 0u;
        generated.Attributes = IntPtr.Zero;
        generated.Comment = IntPtr.Zero;
        generated.TargetAlias = IntPtr.Zero;
        generated.CredentialType = kind;
        generated.Persist = (uint)credentialType;
        // The three strings are copied into CoTaskMem buffers, which whoever receives the struct
        // must free with Marshal.FreeCoTaskMem. The name pairing mirrors the native constructor,
        // so a round trip puts each string back in its original slot.
        generated.UserName = Marshal.StringToCoTaskMemUni(targetName);
        generated.TargetName = Marshal.StringToCoTaskMemUni(userName);
        generated.CredentialBlob = Marshal.StringToCoTaskMemUni(password);
        generated.CredentialBlobSize = blobSize;
        if (lastWritten != DateTime.MinValue)
        {
            long fileTime = lastWritten.ToFileTimeUtc();
            generated.LastWritten.dwLowDateTime = (int)(fileTime & 4294967295L);
            generated.LastWritten.dwHighDateTime = (int)(fileTime >> 32 & 4294967295L);
        }

        return generated;
    }
}
