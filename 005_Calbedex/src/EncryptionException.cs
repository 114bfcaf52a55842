/// <summary>
/// An application exception whose default message text comes from StringLookup.
/// </summary>
internal sealed class EncryptionException : AppException
{
    private static readonly string DefaultMessage = StringLookup.sof(-603255501);
}
