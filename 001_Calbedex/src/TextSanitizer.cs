/*
 * Cleans text in two steps: it applies a fixed table of substring replacements, then deletes every
 * match of one regular expression. IsValidText returns false when the text contains any table key
 * or matches that expression. Sanitize lets a caller put its own substitute in place of the table
 * entries that map to one particular value, and EscapeXml passes the text to
 * SecurityElement.Escape.
 */
using System.Collections.Generic;
using System.Security;
using System.Text.RegularExpressions;

internal sealed class TextSanitizer
{
	/// <summary>
	/// Applied in array order, so a later key can match text that an earlier replacement produced;
	/// entries whose value is empty delete their key.
	/// </summary>
	private static readonly KeyValuePair<string, string>[] Replacements = new KeyValuePair<string, string>[]
	{
		new KeyValuePair<string, string>(StringResolver.Resolve(539553926), StringResolver.Resolve(539581898)),
		new KeyValuePair<string, string>(StringResolver.Resolve(539554046), StringResolver.Resolve(539581898)),
		new KeyValuePair<string, string>(StringResolver.Resolve(539550349), StringResolver.Resolve(539547281)),
		new KeyValuePair<string, string>(StringResolver.Resolve(539550454), StringResolver.Resolve(539547281)),
		new KeyValuePair<string, string>(StringResolver.Resolve(539554034), StringResolver.Resolve(539593378)),
		new KeyValuePair<string, string>(StringResolver.Resolve(539553240), string.Empty),
		new KeyValuePair<string, string>(StringResolver.Resolve(539554026), string.Empty),
		new KeyValuePair<string, string>(StringResolver.Resolve(539553232), string.Empty),
		new KeyValuePair<string, string>(StringResolver.Resolve(539554018), string.Empty),
		new KeyValuePair<string, string>(StringResolver.Resolve(539554010), string.Empty)
	};

	public static bool IsValidText(string text)
	{
		// A null text throws here, while Sanitize returns null unchanged.
		foreach (KeyValuePair<string, string> replacement in TextSanitizer.Replacements)
		{
			if (text.Contains(replacement.Key))
			{
				return false;
			}
		}
		// Uses the same pattern that Sanitize removes, so the result is false when that pattern is
		// found.
		return !Regex.IsMatch(text, StringResolver.Resolve(539550320));
	}

	public static string Sanitize(string text, string substitute)
	{
		if (text == null)
		{
			return text;
		}
		foreach (KeyValuePair<string, string> replacement in TextSanitizer.Replacements)
		{
			string value = replacement.Value;
			// Only entries whose replacement equals this value are redirected to the caller's
			// substitute; a null substitute keeps the table value.
			if (substitute != null && value == StringResolver.Resolve(539581898))
			{
				value = substitute;
			}
			text = text.Replace(replacement.Key, value);
		}
		return Regex.Replace(text, StringResolver.Resolve(539550320), string.Empty);
	}

	public static string GetPlaceholder()
	{
		return StringResolver.Resolve(539554002);
	}

	public static string EscapeXml(string text)
	{
		return SecurityElement.Escape(text);
	}
}
