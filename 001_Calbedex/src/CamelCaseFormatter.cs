using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

internal sealed class CamelCaseFormatter
{
    public string ToCamelCase(string text)
    {
        return DecapitalizeFirst(text);
    }
    public string ToCamelCaseFromPascal(string text)
    {
        return DecapitalizeFirst(text);
    }
    public string ToCamelCaseWords(string text)
    {
        return DecapitalizeFirst(text);
    }
    public string ToCamelCaseTrimmed(string text)
    {
        return DecapitalizeFirst(text);
    }
    public static string DecapitalizeFirst(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }

        // The first letter is kept upper-case when the second letter is also upper-case, so
        // acronyms such as "ID" stay intact. A single character is returned unchanged.
        bool keep = text.Length <= 1 || char.IsUpper(text, 1);
        if (!keep)
        {
            return text.Substring(0, 1).ToLower() + text.Substring(1);
        }

        return text;
    }
}
