/// <summary>
/// Extension that copies LanguageSettings into ConversionOptions field by field; null settings give
/// null instead of throwing.
/// </summary>
internal static class TranslationMapping
{
	internal static ConversionOptions ToTranslations(this LanguageSettings settings)
	{
		if (settings == null)
		{
			return null;
		}
		ConversionOptions options = new ConversionOptions();
		options.SetSourcePath(settings.LanguageID);
		options.SetOutputPath(settings.LanguageValue);
		options.SetProperties(settings.Translations);
		return options;
	}
}
