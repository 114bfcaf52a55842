/// <summary>
/// Maps a LanguageTranslation to ConnectionSettings: the language ID becomes the primary value, the
/// language value the secondary value, and the translations the properties. Null input gives null.
/// </summary>
internal static class LocalizedTextMapper
{
    internal static ConnectionSettings ToLocalizedModel(this LanguageTranslation translation)
    {
        if (translation == null)
        {
            return null;
        }

        var settings = new ConnectionSettings();
        settings.SetPrimaryValue(translation.LanguageID);
        settings.SetSecondaryValue(translation.LanguageValue);
        settings.SetProperties(translation.Translations);
        return settings;
    }
}
