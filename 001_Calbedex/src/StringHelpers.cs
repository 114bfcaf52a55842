/*
 * String extension helpers for normalization, casing, trimming, joining, parsing and file-name
 * cleanup. Normalize and Canonicalize both delegate to NaturalKeys.ToNaturalKey and give identical
 * results.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

internal static class StringHelpers
{
    public static string Normalize(this string text)
    {
        return NaturalKeys.ToNaturalKey(text);
    }

    public static string Canonicalize(this string text)
    {
        return NaturalKeys.ToNaturalKey(text);
    }



    /// <summary>
    /// Uppercases the first letter at the start of the text and after each whitespace character,
    /// and leaves all other letters as they are. Non-letters do not use up the pending capital, so
    /// "hello 2nd-wORLD" becomes "Hello 2Nd-wORLD".
    /// </summary>
    public static string ToTitleCase(this string text)
    {
        if (text == null)
        {
            return null;
        }
        StringBuilder stringBuilder = new StringBuilder();
        bool capitalizeNext = true;
        foreach (char c in text)
        {
            if (capitalizeNext && char.IsLetter(c))
            {
                stringBuilder.Append(char.ToUpper(c));
                capitalizeNext = false;
            }
            else
            {
                stringBuilder.Append(c);
            }
            if (char.IsWhiteSpace(c))
            {
                capitalizeNext = true;
            }
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Null, empty and whitespace-only input all return null; anything else returns the trimmed
    /// text.
    /// </summary>
    public static string TrimToNull(this string text)
    {
        if (text != null)
        {
            text = text.Trim();
        }
        if (!string.IsNullOrEmpty(text))
        {
            return text;
        }
        return null;
    }

    /// <summary>
    /// Skips null values and values whose ToString is empty. The remaining values are joined using
    /// their ToString text.
    /// </summary>
    public static string JoinNonEmpty(string separator, object[] values)
    {
        return string.Join(separator, from value in values
                                      where !string.IsNullOrEmpty(value?.ToString())
                                      select value);
    }

    /// <summary>
    /// Returns null for null input or any text int.TryParse rejects, including values out of int
    /// range.
    /// </summary>
    public static int? ToNullableInt(this string text)
    {
        if (int.TryParse(text, out var result))
        {
            return result;
        }
        return null;
    }
    /// <summary>
    /// Splitting on the invalid characters and concatenating the pieces removes those characters,
    /// so "a/b" becomes "ab". Null input gives an empty string.
    /// </summary>
    public static string RemoveInvalidFileNameChars(this string text)
    {
        if (text == null)
        {
            return string.Empty;
        }

        return string.Concat(text.Split(Path.GetInvalidFileNameChars()));
    }
}
