/// <summary>
/// The error of an export step that stopped on an access violation (ErrorFactory).
/// </summary>
internal sealed class Defaults : ConstantsBase
{
    public Defaults(string message) : base(message, ExportErrorCode.AccessViolation)
    {
    }
}
