/// <summary>
/// The Windows credential API's values that the native calls above take and return.
/// </summary>
internal static partial class CredentialNativeMethods
{
    /// <summary>CRED_TYPE_*: what kind of secret an entry holds.</summary>
    internal enum CredentialKind : uint
    {
        Generic = 1,
        Windows = 2,
        CertificateBased = 3
    }

    /// <summary>CRED_PERSIST_*: how long an entry is kept.</summary>
    internal enum CredentialType : uint
    {
        Session = 1,
        LocalMachine = 2,
        Enterprise = 3
    }

    /// <summary>CredUIParseUserName's result: a Win32 error code.</summary>
    internal enum CredentialParseResult
    {
        Success = 0,
        InvalidAccountName = 1315
    }
}
