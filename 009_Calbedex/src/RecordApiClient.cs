/*
 * Wraps an HTTP client around the options' base URL and builds a retry policy from the same
 * options.
 */
using System.Net.Http;

internal sealed class RecordApiClient : ApiClient9
{
    private readonly RetryPolicy _retryPolicy;

    public RecordApiClient(HttpClient httpClient, ClientOptions c) : base(c.GetBaseUrl(), httpClient)
    {
        _retryPolicy = new RetryPolicy(c);
    }
}
