internal static partial class CredentialNativeMethods {
    /// <summary>
    /// Splits a qualified user name into user and domain parts, writing them into the two
    /// StringBuilders. The max-char arguments must not exceed the capacity of each builder.
    /// SetLastError lets Marshal.GetLastWin32Error report the reason for a failure.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("credui.dll", EntryPoint = "CredUIParseUserNameW", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
    internal static extern CredentialParseResult CredUIParseUserNameW(string userName, System.Text.StringBuilder user, int userMaxChars, System.Text.StringBuilder domain, int domainMaxChars);
    [System.Runtime.InteropServices.DllImport("Advapi32.dll", EntryPoint = "CredDeleteW", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
    internal static extern bool CredDeleteW(string target, CredentialNativeMethods.CredentialKind type, int flags);
    /// <summary>
    /// On success the system allocates the credential block behind credentialPtr. That block must
    /// be released with CredFree, even after its fields have been copied out.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("Advapi32.dll", EntryPoint = "CredReadW", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
    internal static extern bool CredReadW(string target, CredentialNativeMethods.CredentialKind type, int flags, out nint credentialPtr);
    /// <summary>
    /// Takes the struct by reference. Every nint field in it must point to unmanaged memory that
    /// stays valid until the call returns.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport("Advapi32.dll", EntryPoint = "CredWriteW", CharSet = global::System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
    internal static extern bool CredWriteW([global::System.Runtime.InteropServices.In] ref CredentialNativeMethods.NativeCredential credential, [global::System.Runtime.InteropServices.In] uint flags);
    [global::System.Runtime.InteropServices.DllImport("Advapi32.dll", EntryPoint = "CredFree", SetLastError = true)]
    internal static extern bool CredFree([global::System.Runtime.InteropServices.In] nint credentialPtr);
    /// <summary>
    /// The sequential layout must match the native CREDENTIALW field order exactly, so reordering,
    /// adding or removing fields corrupts the marshalled data.
    /// </summary>
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = global::System.Runtime.InteropServices.CharSet.Unicode)]
    internal struct NativeCredential {
        public uint Flags;
        public CredentialNativeMethods.CredentialKind CredentialType;
        public nint TargetName;
        public nint Comment;
        public global::System.Runtime.InteropServices.ComTypes.FILETIME LastWritten;
        /// <summary>
        /// Counts bytes in the blob, not characters, so a UTF-16 secret of 8 chars gives 16.
        /// </summary>
        public uint CredentialBlobSize;
        public nint CredentialBlob;
        public uint Persist;
        public uint AttributeCount;
        public nint Attributes;
        public nint TargetAlias;
        public nint UserName;
    }
}
