/// <summary>
/// Passes the given message to its base class together with the ExportAborted error code.
/// </summary>
internal sealed class PlaceholderText : ConstantsBase
{
    public PlaceholderText(string message) : base(message, ExportErrorCode.ExportAborted)
    {
    }

    #region Fields
    private static readonly string s_text = StringTable.kjf(1874135348);
    #endregion Fields
}//PlaceholderText
