/// <summary>
/// Passes its message to the base type together with the password-protection export error code.
/// </summary>
internal sealed class ConstantHolder : ConstantsBase
{
    public ConstantHolder(string message) : base(message, ExportErrorCode.PasswordProtection)
    {
    }

    private static readonly string ConstantValue = StringTable.kjf(1874134715);
}
