/// <summary>
/// Holds the configuration header text in a static field that can be reassigned.
/// </summary>
internal sealed class ConfigLabels
{
    #region Fields
    public static string Header = StringTable.kjf(1874128295);
    #endregion Fields
}//ConfigLabels
