using System;
using System.Collections.Generic;
using Plugin_AbstractData = Calbedex.Plugins.Core.Shared.Models.Plugin_AbstractData;

internal sealed class LanguageSettings : FileOperationResult
{
    public string LanguageID;
    public string LanguageValue;
    public Dictionary<string, string> Translations;
}
