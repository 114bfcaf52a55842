/*
 * Cleans text with a fixed table of substitutions followed by one regex. Scrub applies every pair
 * in table order and then deletes all regex matches. ContainsSensitiveText reports a regex match
 * only when no table key occurs at all. EscapeXml escapes XML special characters through
 * SecurityElement.Escape.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Text.RegularExpressions;

internal sealed class TextSanitizer
{
    public static bool ContainsSensitiveText(string model)
    {
        foreach (KeyValuePair<string, string> keyValuePair in TextSanitizer.replacements)
        {
            if (model.Contains(keyValuePair.Key))
            {
                return false;
            }
        }
        string pattern = StringTable.kjf(1874175285);
        return Regex.IsMatch(model, pattern);
    }

    public static string Scrub(string model, string defaultLanguage)
    {
        string result;
        if (model == null)
        {
            // Null input is returned unchanged.
            result = model;
        }
        else
        {
            foreach (KeyValuePair<string, string> keyValuePair in TextSanitizer.replacements)
            {
                string value_ = keyValuePair.Value;
                // Pairs whose replacement is this shared table value take defaultLanguage instead
                // when one is given; when it is null, the table value is kept.
                if (defaultLanguage != null && value_ == StringTable.kjf(1874186179))
                {
                    value_ = defaultLanguage;
                }
                string key_ = keyValuePair.Key;
                // Order matters, because one replacement can create or hide text that later keys
                // or the regex then match.
                model = model.Replace(key_, value_);
            }
            string pattern = StringTable.kjf(1874175285);
            result = Regex.Replace(model, pattern, string.Empty);
        }
        return result;
    }

    public static string GetMask()
    {
        return StringTable.kjf(1874178721);
    }

    public static string EscapeXml(string model)
    {
        return SecurityElement.Escape(model);
    }
    
    /// <summary>
    /// Five keys map to string.Empty and are simply deleted. The rest form two pairs of keys that
    /// share a replacement value, plus one key with its own value; the first pair's value is the
    /// one Scrub may swap for defaultLanguage.
    /// </summary>
    private static readonly KeyValuePair<string, string>[] replacements = new KeyValuePair<string, string>[]
    {
        new KeyValuePair<string, string>(StringTable.kjf(1874178709), StringTable.kjf(1874186179)),
        new KeyValuePair<string, string>(StringTable.kjf(1874178701), StringTable.kjf(1874186179)),
        new KeyValuePair<string, string>(StringTable.kjf(1874175378), StringTable.kjf(1874170305)),
        new KeyValuePair<string, string>(StringTable.kjf(1874175419), StringTable.kjf(1874170305)),
        new KeyValuePair<string, string>(StringTable.kjf(1874178689), StringTable.kjf(1874120500)),
        new KeyValuePair<string, string>(StringTable.kjf(1874176078), string.Empty),
        new KeyValuePair<string, string>(StringTable.kjf(1874178745), string.Empty),
        new KeyValuePair<string, string>(StringTable.kjf(1874176070), string.Empty),
        new KeyValuePair<string, string>(StringTable.kjf(1874178737), string.Empty),
        new KeyValuePair<string, string>(StringTable.kjf(1874178729), string.Empty)
    };
}
