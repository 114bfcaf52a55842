/// <summary>
/// Extension helpers for HTTP client setup. AddHeaders does nothing for a null dictionary. It
/// rejects any entry with an empty key or value before adding anything, so a bad entry leaves the
/// client untouched. Any failure while adding is rewrapped as ConfigurationException2. TokenName
/// maps the two supported authentication schemes to a token name and throws for any other scheme.
/// </summary>
internal static class HttpHeaderExtensions
{
    public static void AddHeaders(this HttpClient client, Dictionary<string, string>? headers)
    {
        if (headers is null) return;

        if (headers.Any((elem) => string.IsNullOrEmpty(elem.Key))) throw new ConfigurationException2("One or more headers have the wrong Key definition");
        if (headers.Any((elem) => string.IsNullOrEmpty(elem.Value))) throw new ConfigurationException2($"{headers.First((elem) => string.IsNullOrEmpty(elem.Value)).Key} has a wrong Value definition");

        try
        {
            foreach (var header in headers)
            {
                client.DefaultRequestHeaders.Add(header.Key.Trim(), header.Value.Trim());
            }
        }
        catch (Exception ex)
        {
            throw new ConfigurationException2("Error setting headers on client", ex);
        }
    }
    public static string TokenName(this AuthenticationScheme scheme) => scheme switch
    {
        AuthenticationScheme.NordeBexAuth => "Auth",
        AuthenticationScheme.ServiceToken => "Token",
        _ => throw new ConfigurationException2(string.Format("Wrong Authorization Type ({0})", scheme))
    };
}
