/// <summary>
/// Passes its message, together with the ExportErrorCode.AesDescription code, to the ConstantsBase
/// constructor.
/// </summary>
internal sealed class ReportKeys : ConstantsBase
{
    public ReportKeys(string message) : base(message, ExportErrorCode.AesDescription)
    {
    }

    #region Class - Constant
    #region Class - Constant - ID
    private static readonly string importTypeRVT = "RVT";
    #endregion
    #endregion
}
