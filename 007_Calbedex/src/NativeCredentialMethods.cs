internal static partial class NativeCredentialMethods {
    /// <summary>
    /// Splits a full user name into user and domain parts, written into two buffers whose
    /// capacities are passed in characters.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("credui.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true, EntryPoint = "CredUIParseUserNameW")]
    internal static extern NativeCredentialMethods.Win32Result CredUIParseUserNameW(string userName, System.Text.StringBuilder user, int userMaxChars, System.Text.StringBuilder domain, int domainMaxChars);
    /// <summary>
    /// Deletes the stored credential for a target and type and returns false on failure; because
    /// SetLastError is true, Marshal.GetLastWin32Error gives the cause.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("Advapi32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true, EntryPoint = "CredDeleteW")]
    internal static extern bool CredDeleteW(string target, NativeCredentialMethods.CredentialType type, int flags);
    /// <summary>
    /// On success, credentialPtr points to a buffer the system allocated, which must be released
    /// with CredFree.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("Advapi32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true, EntryPoint = "CredReadW")]
    internal static extern bool CredReadW(string target, NativeCredentialMethods.CredentialType type, int reservedFlag, out nint credentialPtr);
    /// <summary>
    /// Creates or replaces a credential from the struct; the caller must keep its string and blob
    /// pointers valid for the call.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("Advapi32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true, EntryPoint = "CredWriteW")]
    internal static extern bool CredWriteW([System.Runtime.InteropServices.In] ref NativeCredentialMethods.Credential credential, [System.Runtime.InteropServices.In] uint flags);
    [System.Runtime.InteropServices.DllImport("Advapi32.dll", SetLastError = true, EntryPoint = "CredFree")]
    internal static extern bool CredFree([System.Runtime.InteropServices.In] nint buffer);
    /// <summary>
    /// Sequential Unicode layout that mirrors the native credential structure, so field order and
    /// types must not change.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
    internal struct Credential {
        public uint Flags;
        public NativeCredentialMethods.CredentialType Type;

        public nint TargetName;

        public nint Comment;

        public System.Runtime.InteropServices.ComTypes.FILETIME LastWritten;

        /// <summary>
        /// Length in bytes of the buffer at CredentialBlob.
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
