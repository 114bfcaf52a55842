/*
 * Rewrites absolute URLs into a normalized form and offers small helpers for encoding, link
 * removal and escaping a path's last segment. Both NormalizeUrl overloads go through TryNormalize.
 * It rejects a URL unless it has one of two schemes, a DNS host containing a required fragment,
 * and no rejected ending. Otherwise it applies at most one text substitution and, for one scheme,
 * a prefix rewrite. A rejected input comes back unchanged, and notable cases go to
 * DebugTraceHandler, which does nothing by default.
 */
using System;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web;

internal sealed class UrlNormalizer
{
    /// <summary>
    /// Replaceable hook that receives the calling method and a message; the default delegate
    /// ignores both.
    /// </summary>
    public static Action<MethodBase, string> DebugTraceHandler = delegate { };

    private static readonly Regex linkPattern = new Regex(StringTable.qlt(-1170408521));
    private static readonly Regex anchoredLinkPattern = new Regex(StringTable.qlt(-1170408553));

    public static string NormalizeUrl(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            return url;
        }
        // A relative or unparsable string fails TryCreate and is returned exactly as passed.
        if (Uri.TryCreate(url, UriKind.Absolute, out var uri) && TryNormalize(uri, out uri))
        {
            return uri.ToString();
        }
        return url;
    }

    public static Uri NormalizeUrl(Uri uri)
    {
        if (uri == null)
        {
            return uri;
        }
        // The result flag is ignored here because TryNormalize leaves the original uri in result
        // whenever it fails.
        TryNormalize(uri, out uri);
        return uri;
    }

    private static bool TryNormalize(Uri uri, out Uri result)
    {
        // Set before any check so that each false return hands back the input unchanged.
        result = uri;
        if (uri == null)
        {
            return false;
        }
        if (uri.Scheme != StringTable.qlt(-1170408497) && uri.Scheme != StringTable.qlt(-1170408508))
        {
            return false;
        }
        string text = uri.ToString();
        // IP addresses and other non-DNS hosts stop here.
        if (Uri.CheckHostName(uri.Host) != UriHostNameType.Dns)
        {
            return false;
        }
        if (!uri.Host.Contains(StringTable.qlt(-1170363537)))
        {
            return false;
        }
        // The lowercase comparison makes this ending check case-insensitive.
        if (text.ToLower().EndsWith(StringTable.qlt(-1170408488)))
        {
            return false;
        }
        string replaced = text;
        // The else-if chain applies at most one of the two substitutions, and the first one wins
        // when both patterns occur.
        if (text.IndexOf(StringTable.qlt(-1170408917)) != -1)
        {
            replaced = text.Replace(StringTable.qlt(-1170408917), StringTable.qlt(-1170408960));
            if (uri.Scheme == StringTable.qlt(-1170408508))
            {
                DebugTraceHandler(MethodBase.GetCurrentMethod(), StringTable.qlt(-1170408885) + text + StringTable.qlt(-1170408876));
            }
        }
        else if (text.IndexOf(StringTable.qlt(-1170408808)) != -1)
        {
            replaced = text.Replace(StringTable.qlt(-1170408808), StringTable.qlt(-1170408755));
            if (uri.Scheme == StringTable.qlt(-1170408508))
            {
                DebugTraceHandler(MethodBase.GetCurrentMethod(), StringTable.qlt(-1170408885) + text + StringTable.qlt(-1170408876));
            }
        }
        else if (uri.Host.Contains(StringTable.qlt(-1170408136)) && uri.Host.Split(new string[1] { StringTable.qlt(-1170408136) }, StringSplitOptions.None)[0].Contains(StringTable.qlt(-1170363537)))
        {
            DebugTraceHandler(MethodBase.GetCurrentMethod(), StringTable.qlt(-1170408192) + text + StringTable.qlt(-1170408176));
        }
        if (uri.Scheme == StringTable.qlt(-1170408497))
        {
            DebugTraceHandler(MethodBase.GetCurrentMethod(), StringTable.qlt(-1170408192) + text + StringTable.qlt(-1170408116));
            // Drops as many leading characters as one table string has and puts another string in
            // front.
            replaced = StringTable.qlt(-1170423000) + replaced.Substring(StringTable.qlt(-1170413228).Length);
        }
        result = new Uri(replaced);
        return true;
    }

    public static string UrlEncodeComponent(string value)
    {
        // Applies HttpUtility.UrlEncode, then swaps one substring of its output for another.
        return HttpUtility.UrlEncode(value).Replace(StringTable.qlt(-1170438117), StringTable.qlt(-1170408012));
    }

    public static string ApplySanitizeA(string text)
    {
        return linkPattern.Replace(text, StringTable.qlt(-1170355844));
    }

    public static string ApplySanitizeB(string text)
    {
        return anchoredLinkPattern.Replace(text, StringTable.qlt(-1170355844));
    }

    public static string EscapeLastSegment(string path)
    {
        // Example: "a/b c" splits into "a" and "b c", and only the last part is escaped to
        // "b%20c"; a path with no slash is escaped as a whole.
        string[] segments = path.Split('/');
        segments[segments.Length - 1] = Uri.EscapeDataString(segments[segments.Length - 1]);
        return string.Join(StringTable.qlt(-1170371284), segments);
    }
}
