internal sealed class PlaceholderText : ConstantsBase
{
    #region Fields
    private static readonly string s_text = StringTable.kjf(1874135348);
    #endregion Fields
}//PlaceholderText
