/*
 * P/Invoke declarations for the Windows Credential Manager in Advapi32 and for the user name
 * parser in credui. A credential read with CredReadW comes back as unmanaged memory that is read
 * into NativeCredential and must then be released with CredFree, while CredWriteW takes a filled
 * NativeCredential. Each import sets SetLastError, so Marshal.GetLastWin32Error gives the cause
 * after a failed call.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

internal static partial class CredentialNative
{
    [DllImport("credui.dll", EntryPoint = "CredUIParseUserNameW", CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern CredUiResult CredUIParseUserNameW(string userName, StringBuilder user, int userMaxChars, StringBuilder domain, int domainMaxChars);

    [DllImport("Advapi32.dll", EntryPoint = "CredDeleteW", CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern bool CredDeleteW(string target, CredentialType type, int flags);

    [DllImport("Advapi32.dll", EntryPoint = "CredReadW", CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern bool CredReadW(string target, CredentialType type, int reservedFlag, out IntPtr credentialPtr);

    [DllImport("Advapi32.dll", EntryPoint = "CredWriteW", CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern bool CredWriteW([In] ref NativeCredential userCredential, [In] uint flags);

    [DllImport("Advapi32.dll", EntryPoint = "CredFree", SetLastError = true)]
    internal static extern bool CredFree([In] IntPtr credential);

    /// <summary>
    /// Sequential Unicode layout mirrors the native CREDENTIALW record field for field, so adding,
    /// removing or reordering fields breaks marshalling.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct NativeCredential
    {
        public uint Flags;
        public CredentialType Type;
        public IntPtr TargetName;
        public IntPtr Comment;
        public System.Runtime.InteropServices.ComTypes.FILETIME LastWritten;
        /// <summary>
        /// Byte count of CredentialBlob, not a character count.
        /// </summary>
        public uint CredentialBlobSize;
        public IntPtr CredentialBlob;
        public uint Persist;
        public uint AttributeCount;
        public IntPtr Attributes;
        public IntPtr TargetAlias;
        public IntPtr UserName;
    }
}
