/*
 * P/Invoke bindings to the Windows credential APIs. They split a user name into user and domain
 * parts, and read, write and delete stored credentials. SetLastError lets callers fetch the Win32
 * error after a failed call. CredReadW returns an unmanaged pointer that must be released with
 * CredFree.
 */
using System.Runtime.InteropServices;
using System.Text;

internal static partial class CredentialNative
{
    [DllImport("credui.dll", EntryPoint = "CredUIParseUserNameW", CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern CredUIResult CredUIParseUserNameW(string userName, StringBuilder user, int userMaxChars, StringBuilder domain, int domainMaxChars);

    [DllImport("Advapi32.dll", EntryPoint = "CredDeleteW", CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern bool CredDeleteW(string target, CredentialType type, int reservedFlag);

    [DllImport("Advapi32.dll", EntryPoint = "CredReadW", CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern bool CredReadW(string target, CredentialType type, int reservedFlag, out nint credentialPtr);

    [DllImport("Advapi32.dll", EntryPoint = "CredWriteW", CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern bool CredWriteW([In] ref CredentialInfo userCredential, [In] uint flags);

    [DllImport("Advapi32.dll", EntryPoint = "CredFree", SetLastError = true)]
    internal static extern bool CredFree([In] nint buffer);

    /// <summary>
    /// Sequential layout keeps the fields in the native credential record's order, so reordering or
    /// retyping any field breaks marshalling. String members are raw pointers to unmanaged Unicode
    /// text, not managed strings.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct CredentialInfo
    {
        public uint Flags;
        public CredentialType Type;
        public nint TargetName;
        public nint Comment;
        public System.Runtime.InteropServices.ComTypes.FILETIME LastWritten;
        public uint CredentialBlobSize;
        public nint CredentialBlob;
        public uint Persist;
        public uint AttributeCount;
        public nint Attributes;
        public nint TargetAlias;
        public nint UserName;
    }
}
