internal sealed class ConstantsHolder : ConstantsBase
{
    public ConstantsHolder(string message) : base(message, ExportErrorCode.Timeout)
    {
    }

    public ConstantsHolder() : this(null)
    {
    }

    private static readonly string Key = StringTable.kjf(1874134557);
}
