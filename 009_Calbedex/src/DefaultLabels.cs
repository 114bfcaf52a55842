/// <summary>
/// Error type for the OutOfMemoryException export code, built from a message.
/// </summary>
internal sealed class DefaultLabels : ConstantsBase
{
    public DefaultLabels(string message) : base(message, ExportErrorCode.OutOfMemoryException)
    {
    }

    private static readonly string labelKey = StringTable.kjf(1874134726);
}
