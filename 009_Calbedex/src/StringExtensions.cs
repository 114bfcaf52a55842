/*
 * String helpers for canonical keys, title casing, trimming, joining, integer parsing and
 * file-name cleanup. Both canonicalizing methods call the same TextHelper method, so they give
 * identical output.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

internal static class StringExtensions
{
    public static string Canonicalize(this string value)
    {
        return TextHelper.SplitAndPadNumbers(value);
    }

    public static string CanonicalizeKey(this string value)
    {
        return TextHelper.SplitAndPadNumbers(value);
    }

    /// <summary>
    /// Upper-cases the first letter at the start and the first letter after each whitespace
    /// character, and leaves the other characters as they are. For example, "(abc dEF" becomes
    /// "(Abc DEF".
    /// </summary>
    public static string ToTitleCase(this string value)
    {
        if (value == null)
        {
            return null;
        }
        StringBuilder stringBuilder = new StringBuilder();
        bool flag = true;
        string text = value;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (flag && char.IsLetter(c))
            {
                stringBuilder.Append(char.ToUpper(c));
                flag = false;
            }
            else
            {
                stringBuilder.Append(c);
            }
            if (char.IsWhiteSpace(c))
            {
                flag = true;
            }
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Null, empty and whitespace-only input all return null.
    /// </summary>
    public static string TrimToNull(this string value)
    {
        if (value != null)
        {
            value = value.Trim();
        }
        if (!string.IsNullOrEmpty(value))
        {
            return value;
        }
        return null;
    }

    /// <summary>
    /// Skips null elements and elements whose ToString is null or empty; whitespace-only values are
    /// kept.
    /// </summary>
    public static string JoinNonEmpty(string separator, object[] values)
    {
        return string.Join(separator, values.Where(value => !string.IsNullOrEmpty(value?.ToString())));
    }

    /// <summary>
    /// Null, non-numeric or out-of-range text returns null instead of throwing.
    /// </summary>
    public static int? ToNullableInt(this string value)
    {
        if (int.TryParse(value, out var result))
        {
            return result;
        }
        return null;
    }

    /// <summary>
    /// Invalid characters are removed, not replaced, so "a/b" becomes "ab"; null becomes an empty
    /// string.
    /// </summary>
    public static string ToSafeFileName(this string value)
    {
        if (value == null)
        {
            return string.Empty;
        }
        return string.Concat(value.Split(Path.GetInvalidFileNameChars()));
    }
}
