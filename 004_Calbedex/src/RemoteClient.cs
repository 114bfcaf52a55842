using System.Net.Http;

internal sealed class RemoteClient : amr
{
    private readonly RequestFactory requestFactory;

    public RemoteClient(HttpClient httpClient, ClientOptions options)
        : base(options.GetBaseUrl(), httpClient)
    {
        // The base client receives the URL or identifier from options.GetBaseUrl() along with the shared
        // HttpClient, so the HttpClient's lifetime stays with the caller.
        requestFactory = new RequestFactory(options);
    }
}
