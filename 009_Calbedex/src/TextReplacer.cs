/*
 * Swaps marked text according to a table of keys and values, and keeps a few settings as fields.
 * Call BuildReplacements first so that the apply and query methods see the intended keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class TextReplacer
{
	private string languageCode;
	private readonly string fallback;
	public bool isStrict;
	public bool isCaseSensitive;
	public bool isEnabled;
	public string header;
	public string footer;
	private readonly string prefix = StringTable.kjf(1874164694);
	private readonly string suffix = StringTable.kjf(1874164678);
	private readonly string delimiter = string.Empty;
	public Dictionary<string, string> replacements = new Dictionary<string, string>();

	public TextReplacer()
	{
		fallback = null;
	}

	public string GetPrefix()
	{
		return prefix;
	}

	public string GetSuffix()
	{
		return suffix;
	}

	public string GetDelimiter()
	{
		return delimiter;
	}

	public string GetLanguageCode()
	{
		return languageCode;
	}

	public void SetLanguageCode(string value)
	{
		languageCode = value;
	}

	public string GetFallback()
	{
		return fallback;
	}

	public void BuildReplacements(List<Tuple<string, string>> pairs)
	{
		// Repeated keys keep their first value: [("a","x"),("a","y")] gives a→x.
		replacements = pairs
			.ToLookup(pair => pair.Item1, pair => pair.Item2)
			.ToDictionary(group => group.Key, group => group.First());
	}

	/// <summary>
	/// Applies only the first key found in dictionary order. Any later keys are ignored.
	/// </summary>
	public string ApplyReplacements(string text)
	{
		foreach (KeyValuePair<string, string> replacement in replacements)
		{
			if (!text.Contains(replacement.Key))
			{
				continue;
			}
			// Any text before the first occurrence of the key is dropped. Every occurrence is then
			// replaced with the value, the prefix, a string-table separator and the key itself.
			// For key "ab", the text "xxaby" becomes a replacement of "aby".
			text = text.Substring(text.IndexOf(replacement.Key));
			return text.Replace(replacement.Key, replacement.Value + GetPrefix() + StringTable.kjf(1874119644) + replacement.Key);
		}
		return text;
	}

	/// <summary>
	/// Uses ordinal substring matching. An empty table gives false.
	/// </summary>
	public bool ContainsKeyIn(string text)
	{
		return replacements.Any(replacement => text.Contains(replacement.Key));
	}

	public bool StartsWithKey(string text)
	{
		// string.StartsWith(string) compares using the current culture, unlike the ordinal
		// Contains check above.
		return replacements.Any(replacement => text.StartsWith(replacement.Key));
	}
}
