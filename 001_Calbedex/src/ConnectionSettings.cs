/// <summary>
/// Holds connection URL, user name and token; caching defaults to on.
/// </summary>
internal sealed class ConnectionSettings
{
    internal string url;
    internal string userName;
    internal string token;
    internal bool useCache = true;
}
