/*
 * Passes the options' service URL and the given HttpClient to the base site-right client, and
 * builds a retry policy from the same options.
 */
using System.Net.Http;
using Calbedex.ShardDiscoveryService;

/// <summary> Implementation of service interface. </summary>
internal sealed class SiteRightShardClient : SiteRightClient
{
    private readonly RetryPolicy SiteRightRetryPolicy;

    public SiteRightShardClient(HttpClient httpClient, ClientOptions settings)
        : base(settings.ServiceUrl(), httpClient)
    {
        SiteRightRetryPolicy = new RetryPolicy(settings);
    }
}
