/*
 * Localization payload: a language id and value plus a string-to-string translation dictionary
 * that is null until assigned.
 */
using System.Collections.Generic;

internal sealed class LocalizationResource : FileOperationResult
{
    public string LanguageID;
    public string LanguageValue;
    public Dictionary<string, string> Translations;
}
