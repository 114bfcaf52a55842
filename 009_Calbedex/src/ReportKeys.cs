internal sealed class ReportKeys : ConstantsBase
{
    #region Class - Constant
    #region Class - Constant - ID
    private static readonly string importTypeRVT = "RVT";
    #endregion
    #endregion
}
