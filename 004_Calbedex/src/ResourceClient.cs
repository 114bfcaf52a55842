/// <summary>
/// Hands the options' base URL and the HTTP client to the base client, and keeps a request factory
/// built from the same options.
/// </summary>
internal sealed class ResourceClient : ResourceClientBase
{
    private readonly RequestFactory requestFactory;
    public ResourceClient(
        System.Net.Http.HttpClient httpClient,
        ClientOptions baseUri
    ) : base(baseUri.GetBaseUrl(), httpClient)
    {
        requestFactory = new(baseUri);
    }
}
