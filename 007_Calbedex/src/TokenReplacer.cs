/*
 * Keeps a key-to-value replacement table together with title, prefix, suffix and flag settings,
 * and rewrites text using the first table key that the text contains. The table starts empty, so
 * Apply returns text unchanged and both key checks return false until LoadReplacements fills it or
 * Replacements is assigned. The open-tag string from the resource loader is inserted by Apply
 * after each replaced value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class TokenReplacer
{
    private string _title;
    private readonly string _fallback;
    public bool IsSkipped;
    public bool IsPrivate;
    public bool IsSilent;
    public string Prefix;
    public string Suffix;
    /// <summary>
    /// Both tags are looked up once per instance, when the field initializers run.
    /// </summary>
    private readonly string _openTag = ResourceStringLoader.LookupString(1372491127);
    private readonly string _closeTag = ResourceStringLoader.LookupString(1372491111);
    private readonly string _blank = string.Empty;
    public Dictionary<string, string> Replacements = new Dictionary<string, string>();

    public TokenReplacer()
    {
        _fallback = null;
    }

    public string GetOpenTag()
    {
        return _openTag;
    }

    public string GetCloseTag()
    {
        return _closeTag;
    }

    public string GetBlank()
    {
        return _blank;
    }

    public string GetTitle()
    {
        return _title;
    }

    public void SetTitle(string title)
    {
        _title = title;
    }

    public string GetFallback()
    {
        return _fallback;
    }

    public void LoadReplacements(List<Tuple<string, string>> pairs)
    {
        // For duplicate keys the lookup keeps pairs in input order, so the first value wins; for
        // example (a,1),(a,2) maps a to 1.
        Replacements = pairs
            .ToLookup(pair => pair.Item1, pair => pair.Item2)
            .ToDictionary(group => group.Key, group => group.First());
    }

    /// <summary>
    /// Only the first key in dictionary enumeration order that occurs in the text is used; later
    /// keys are ignored even when they also match.
    /// </summary>
    public string Apply(string text)
    {
        foreach (var pair in Replacements)
        {
            if (!text.Contains(pair.Key))
            {
                continue;
            }

            // Drops everything before the first occurrence, so for key K the text xxKyyK becomes
            // KyyK before replacement.
            text = text.Substring(text.IndexOf(pair.Key));
            // Every remaining occurrence becomes value, open tag, a resource string, then the key
            // itself, so the key stays in the result.
            return text.Replace(pair.Key, pair.Value + GetOpenTag() + ResourceStringLoader.LookupString(1372536304) + pair.Key);
        }
        return text;
    }

    public bool ContainsAnyKey(string text)
    {
        return Replacements.Any(pair => text.Contains(pair.Key));
    }

    public bool StartsWithAnyKey(string text)
    {
        return Replacements.Any(pair => text.StartsWith(pair.Key));
    }
}
