/// <summary>
/// Language ID and value with a translation dictionary, returned by IServiceFactory.CreateE.
/// </summary>
internal sealed class LanguageSettings : ResponseBase
{
    public string LanguageID;
    public string LanguageValue;
    public Dictionary<string, string> Translations;
}
