/*
 * Rewrites absolute http or https URLs on portal.example hosts into a canonical https form, and
 * offers small string helpers for encoding query values and path segments. NormalizeUrl and
 * NormalizeUri both rely on TryNormalize and return their input unchanged when it declines, and
 * the replaceable LogAction receives messages about the rewrites it makes.
 */
using System;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web;

internal sealed class UrlNormalizer
{
    /// <summary>
    /// Does nothing by default; callers may assign a handler that receives the calling method and a
    /// message.
    /// </summary>
    public static Action<MethodBase, string> LogAction = delegate
    {
    };

    /// <summary>
    /// Matches the percent-encoded forms of ? and &amp;; slashRegex matches an encoded /.
    /// </summary>
    private static readonly Regex queryDelimiterRegex = new Regex("(%3F|%26)");

    private static readonly Regex slashRegex = new Regex("(%2F)");

    public static string NormalizeUrl(string urlString)
    {
        if (string.IsNullOrEmpty(urlString))
        {
            return urlString;
        }

        if (!Uri.TryCreate(urlString, UriKind.Absolute, out var uriResult))
        {
            return urlString;
        }

        // TryNormalize returns false for any URL it leaves alone, and in that case the original
        // string is returned rather than Uri.ToString().
        if (TryNormalize(uriResult, out uriResult))
        {
            return uriResult.ToString();
        }

        return urlString;
    }

    public static Uri NormalizeUri(Uri uri)
    {
        if (uri == null)
        {
            return uri;
        }

        // The result flag is ignored because on refusal TryNormalize sets newUrl to its input, so
        // uri stays as passed.
        TryNormalize(uri, out uri);
        return uri;
    }

    private static bool TryNormalize(Uri url, out Uri newUrl)
    {
        newUrl = url;
        if (url == null)
        {
            return false;
        }

        if (url.Scheme != "http" && url.Scheme != "https")
        {
            return false;
        }

        string urlString = url.ToString();
        if (Uri.CheckHostName(url.Host) != UriHostNameType.Dns)
        {
            return false;
        }

        if (!url.Host.Contains("portal.example"))
        {
            return false;
        }

        if (urlString.ToLower().EndsWith("/users/saml/resume?index=0"))
        {
            return false;
        }

        string uriString = urlString;
        // Only the first matching host rewrite applies, and the wayf host is checked before the
        // legacy host.
        if (urlString.IndexOf("/wayf.portal.example/", StringComparison.InvariantCultureIgnoreCase) != -1)
        {
            uriString = urlString.Replace("/wayf.portal.example/", "/www.portal.example/");
            if (url.Scheme == "https")
            {
                LogAction(MethodBase.GetCurrentMethod(), "Ignoring " + urlString + " redirect to " + uriString + ".");
            }
        }
        else if (urlString.IndexOf("://legacy.portal.example/", StringComparison.InvariantCultureIgnoreCase) != -1)
        {
            uriString = urlString.Replace("://legacy.portal.example/", "://www.portal.example/");
            if (url.Scheme == "https")
            {
                LogAction(MethodBase.GetCurrentMethod(), "Ignoring " + urlString + " redirect to " + uriString + ".");
            }
        }
        else if (url.Host.Contains(".example:") && url.Host.Split(new[] { ':' })[0].Contains("portal.example"))
        {
            LogAction(MethodBase.GetCurrentMethod(), "Setting " + urlString + " back to standard port.");
        }

        if (url.Scheme == "http")
        {
            LogAction(MethodBase.GetCurrentMethod(), "Ignoring HTTP " + urlString + ".");
            uriString = "https" + uriString.Substring("http".Length);
        }

        newUrl = new Uri(uriString);
        return true;
    }

    /// <summary>
    /// UrlEncode turns spaces into '+', which are then replaced with %20, while literal plus signs
    /// come out as %2b and are unaffected, so "a b+c" yields a%20b%2bc.
    /// </summary>
    public static string EncodeQueryValue(string escapeStr) => HttpUtility.UrlEncode(escapeStr).Replace("+", "%20");

    public static string StripInvalidFileChars(string urlString) =>
        queryDelimiterRegex.Replace(urlString, ResourceStringLoader.LookupString(1372551311));

    public static string StripInvalidPathChars(string urlString) =>
        slashRegex.Replace(urlString, ResourceStringLoader.LookupString(1372551311));

    /// <summary>
    /// Escapes only the last '/'-separated segment, so "docs/my file" becomes docs/my%20file and
    /// earlier segments pass through unescaped.
    /// </summary>
    public static string EncodePathSegments(string urlString)
    {
        string[] array = urlString.Split(new[] { '/' });
        array[array.Length - 1] = Uri.EscapeDataString(array[array.Length - 1]);
        return string.Join("/", array);
    }
}
