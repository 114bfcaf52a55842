using System;
using System.Collections.Generic;

internal sealed class LanguageEntry : ProjectNodeBase
{
	public string LanguageID;

	public string LanguageValue;

	public Dictionary<string, string> Translations;
}
