/*
 * Keeps a table of link keys and their values, and rewrites text around the first key found in it.
 * LoadLinks replaces the table, which ApplyLinks, HasLinkIn and StartsWithLink then read; the
 * other members only store or return fixed or settable values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class TermLinker
{
	private readonly string openTag = StringResolver.Resolve(539502097);

	private readonly string closeTag = StringResolver.Resolve(539502081);

	private readonly string separator = string.Empty;

	private string pendingText;

	private readonly string baseText;

	public bool ShowLinks;

	public bool LinkOnce;

	public bool Verbose;

	public string Prefix;

	public string Suffix;

	public Dictionary<string, string> Links = new Dictionary<string, string>();

	public TermLinker()
	{
		baseText = null;
	}

	public string GetOpenTag()
	{
		return openTag;
	}

	public string GetCloseTag()
	{
		return closeTag;
	}

	public string GetSeparator()
	{
		return separator;
	}

	public string GetPendingText()
	{
		return pendingText;
	}

	public void SetPendingText(string value)
	{
		pendingText = value;
	}

	public string GetBaseText()
	{
		return baseText;
	}

	public void LoadLinks(List<Tuple<string, string>> items)
	{
		// Duplicate keys keep the value of their first occurrence, so [("a","x"),("a","y")] gives
		// a→x; the old table is replaced, not merged.
		Links = items.ToLookup((Tuple<string, string> item) => item.Item1, (Tuple<string, string> item) => item.Item2).ToDictionary((IGrouping<string, string> group) => group.Key, (IGrouping<string, string> group) => group.First());
	}

	public string ApplyLinks(string path)
	{
		foreach (KeyValuePair<string, string> link in Links)
		{
			if (!path.Contains(link.Key))
			{
				continue;
			}
			// Only the first key in dictionary order that occurs in path is used, and text before
			// it is cut, so "dir/foo/bar" with key "foo" becomes "foo/bar".
			string text = path.Substring(path.IndexOf(link.Key));
			path = text;
			// Every occurrence of the key is replaced, and the key is appended again after the
			// value and tag.
			return path.Replace(link.Key, link.Value + GetOpenTag() + StringResolver.Resolve(539594735) + link.Key);
		}
		return path;
	}

	public bool HasLinkIn(string text)
	{
		return Links.Any((KeyValuePair<string, string> link) => text.Contains(link.Key));
	}

	public bool StartsWithLink(string path)
	{
		return Links.Any((KeyValuePair<string, string> link) => path.StartsWith(link.Key));
	}
}
