/*
 * Upload HTTP client that hands the options' endpoint URL and the given HttpClient to its base,
 * and builds an Authenticator from the same options.
 */
using System.Net.Http;

internal sealed class UploadApiClient : aty
{
    private readonly Authenticator _authenticator;

    public UploadApiClient(HttpClient httpClient, ServiceClientOptions options)
        : base(options.GetEndpointUrl(), httpClient)
    {
        _authenticator = new Authenticator(options);
    }
}
