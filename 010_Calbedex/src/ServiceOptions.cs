/// <summary>
/// Settings for a service: an access token, an endpoint string, and enabled and verbose flags.
/// </summary>
internal sealed class ServiceOptions
{
    public string Token;
    public string Endpoint;
    public bool IsEnabled;
    public bool IsVerbose;
}
