using System.Collections.Generic;

/// <summary>
/// Translations for one language, keyed by string.
/// </summary>
internal sealed class LocalizationResource : BaseEntity
{
    public string LanguageID;
    public string LanguageValue;
    public Dictionary<string, string> Translations;
}
