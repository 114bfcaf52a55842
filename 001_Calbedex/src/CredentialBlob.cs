/*
 * Holds a Windows credential in managed form and converts it to and from the native credential
 * struct. It reads strings from unmanaged pointers in one direction and allocates them in the
 * other.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;

internal sealed class CredentialBlob
{
    public uint Attributes;
    public CredentialNative.CredentialType Kind;
    public string Title;
    public string Comment;
    public DateTime LastModified;
    public uint DataLength;
    public string Password;
    public CredentialNative.CredentialPersist Category;
    public uint Flags;
    public IntPtr Handle;
    public string ServerName;
    public string UserName;

    internal CredentialBlob(CredentialNative.NativeCredential native)
    {
        DataLength = native.CredentialBlobSize;
        if (native.CredentialBlobSize > 2u)
        {
            // The blob is UTF-16 with two bytes per character, so a 10-byte blob gives 5
            // characters; a blob of two bytes or fewer leaves Password null.
            Password = Marshal.PtrToStringUni(native.CredentialBlob, (int)native.CredentialBlobSize / 2);
        }
        UserName = Marshal.PtrToStringUni(native.UserName);
        Title = Marshal.PtrToStringUni(native.TargetName);
        ServerName = Marshal.PtrToStringUni(native.TargetAlias);
        Kind = native.Type;
        Attributes = native.Flags;
        Category = (CredentialNative.CredentialPersist)native.Persist;
        try
        {
            // FILETIME arrives as two 32-bit halves, and the low half is cast to uint so its sign
            // bit does not spread into the high half. A time outside DateTime's range is
            // swallowed, which leaves LastModified at DateTime.MinValue.
            LastModified = DateTime.FromFileTime((long)native.LastWritten.dwHighDateTime << 32 | (uint)native.LastWritten.dwLowDateTime);
        }
        catch (ArgumentOutOfRangeException)
        {
        }
    }

    public CredentialBlob(NetworkCredential credential)
    {
        Password = credential.Password;
        UserName = string.IsNullOrWhiteSpace(credential.Domain)
            ? credential.UserName
            : credential.Domain + StringResolver.Resolve(539593455) + credential.UserName;
        DataLength = (uint)Encoding.Unicode.GetBytes(credential.Password).Length;
        Flags = 0u;
        Handle = IntPtr.Zero;
        Comment = null;
        ServerName = null;
        Kind = CredentialNative.CredentialType.Generic;
        Category = CredentialNative.CredentialPersist.Session;
    }

    internal CredentialNative.NativeCredential ToNative()
    {
        var native = default(CredentialNative.NativeCredential);
        native.AttributeCount = 0u;
        native.Attributes = IntPtr.Zero;
        native.Comment = IntPtr.Zero;
        native.TargetAlias = IntPtr.Zero;
        native.Type = Kind;
        native.Persist = (uint)Category;
        // These three buffers come from StringToCoTaskMemUni; whoever receives the struct owns
        // them and must free them with Marshal.FreeCoTaskMem.
        native.UserName = Marshal.StringToCoTaskMemUni(UserName);
        native.TargetName = Marshal.StringToCoTaskMemUni(Title);
        native.CredentialBlob = Marshal.StringToCoTaskMemUni(Password);
        native.CredentialBlobSize = DataLength;
        // MinValue counts as no time, which leaves LastWritten zero.
        if (LastModified != DateTime.MinValue)
        {
            long fileTime = LastModified.ToFileTimeUtc();
            native.LastWritten.dwLowDateTime = (int)(fileTime & 0xFFFFFFFFL);
            native.LastWritten.dwHighDateTime = (int)(fileTime >> 32 & 0xFFFFFFFFL);
        }
        return native;
    }
}
