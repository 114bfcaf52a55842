/*
 * Normalizes absolute URLs by rewriting host text and upgrading the scheme, reporting rewrites
 * through a replaceable warning callback. It also offers helpers that encode query values, replace
 * regex-matched characters and escape a path's last segment. NormalizeUrl and NormalizeUri both
 * route through UpgradeUrl, which leaves the input as it was when any check fails.
 */
using System;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web;

internal sealed class UrlSanitizer
{
    /// <summary>
    /// Defaults to a no-op; assign a handler to receive the calling method and message for each
    /// rewrite warning.
    /// </summary>
    public static Action<MethodBase, string> WarningSink = (methodBase, message) => { };

    private static readonly Regex NonAlphaNumericCharacters = new Regex(StringTable.Get(1874181447));
    private static readonly Regex Reserved = new Regex(StringTable.Get(1874181479));
    
    #region static methods
    public static string NormalizeUrl(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            return url;
        }

        Uri uri;
        if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
        {
            return url;
        }

        // Returns the caller's original string, not the reformatted Uri.ToString(), when no
        // upgrade was made.
        return UpgradeUrl(uri, out uri)
            ? uri.ToString()
            : url;
    }
    public static Uri NormalizeUri(Uri uri)
    {
        if (uri == null)
        {
            return uri;
        }

        // The out argument overwrites uri, but a failed check hands back the same instance that
        // came in.
        UpgradeUrl(uri, out uri);

        return uri;
    }
    private static bool UpgradeUrl(Uri uriToAdjust, out Uri urlAdjusted)
    {
        // Set before any check so that every early false return leaves the caller holding its
        // input unchanged.
        urlAdjusted = uriToAdjust;

        if (uriToAdjust == null) return false;

        if (uriToAdjust.Scheme != StringTable.Get(1874181439) && uriToAdjust.Scheme != StringTable.Get(1874181428)) return false;

        var originalUrl = uriToAdjust.ToString();

        // Only DNS host names go on; IP addresses and other host types stop here.
        if (Uri.CheckHostName(uriToAdjust.Host) != UriHostNameType.Dns) return false;

        if (!uriToAdjust.Host.Contains(StringTable.Get(1874128287))) return false;

        if (originalUrl.ToLower().EndsWith(StringTable.Get(1874181416))) return false;

        var url = originalUrl;
        // At most one host replacement applies, and the third branch only warns without changing
        // the text.
        if (originalUrl.IndexOf(StringTable.Get(1874181339), StringComparison.Ordinal) != -1)
        {
            url = originalUrl.Replace(StringTable.Get(1874181339), StringTable.Get(1874181360));
            if (uriToAdjust.Scheme == StringTable.Get(1874181428))
            {
                WarningSink(MethodBase.GetCurrentMethod(), string.Concat(StringTable.Get(1874181307), originalUrl, StringTable.Get(1874181284)));
            }
        }

        else if (originalUrl.IndexOf(StringTable.Get(1874181224), StringComparison.Ordinal) != -1)
        {
            url = originalUrl.Replace(StringTable.Get(1874181224), StringTable.Get(1874181181));
            if (uriToAdjust.Scheme == StringTable.Get(1874181428))
            {
                WarningSink(MethodBase.GetCurrentMethod(), string.Concat(StringTable.Get(1874181307), originalUrl, StringTable.Get(1874181284)));
            }
        }

        else if (uriToAdjust.Host.Contains(StringTable.Get(1874181064)) && uriToAdjust.Host.Split(new[] { StringTable.Get(1874181064) }, StringSplitOptions.None)[0].Contains(StringTable.Get(1874128287)))
        {
            WarningSink(MethodBase.GetCurrentMethod(), string.Concat(StringTable.Get(1874181104), originalUrl, StringTable.Get(1874181088)));
        }

        // Runs after any host rewrite, dropping as many leading characters as one string-table
        // entry holds and prepending another entry.
        if (uriToAdjust.Scheme == StringTable.Get(1874181439))
        {
            WarningSink(MethodBase.GetCurrentMethod(), string.Concat(StringTable.Get(1874181104), originalUrl, StringTable.Get(1874181052)));

            url = string.Concat(StringTable.Get(1874167256), url.Substring(StringTable.Get(1874177956).Length));
        }

        urlAdjusted = new Uri(url);
        return true;
    }
    public static string EncodeQueryValue(string name)
    {
        // Applies HttpUtility.UrlEncode, then swaps one string-table token for another in the
        // encoded result.
        return HttpUtility.UrlEncode(name).Replace(StringTable.Get(1874185963), StringTable.Get(1874180932));
    }
    public static string SanitizeCharacters(string name)
    {
        return NonAlphaNumericCharacters.Replace(name, StringTable.Get(1874104204));
    }
    public static string SanitizeSeparators(string name)
    {
        return Reserved.Replace(name, StringTable.Get(1874104204));
    }

    public static string EscapeLastSegment(string name)
    {
        // Splits on '/' and escapes only the final piece, so earlier segments keep their
        // characters; a name with no slash is escaped whole.
        var pieces = name.Split('/');
        pieces[pieces.Length - 1] = Uri.EscapeDataString(pieces[pieces.Length - 1]);
        return string.Join(StringTable.Get(1874119644), pieces);
    }
    #endregion//static methods
}
