using System;
using System.Collections.Generic;

internal sealed class LanguageTranslation : FileOperationResult
{
    public string LanguageID;
    public string LanguageValue;
    public Dictionary<string, string> Translations;
}
