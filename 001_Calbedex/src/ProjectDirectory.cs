/*
 * Builds a project client over a caller-supplied HttpClient, taking both the base URL and the
 * retry policy from one options object.
 */
using System.Net.Http;
using Calbedex.ShardDiscoveryService;

sealed class ProjectDirectory : ProjectClient
{
    private readonly RetryPolicy retryPolicy;
    public ProjectDirectory(HttpClient tC, ClientOptions sl) : base(sl.GetBaseUrl(), tC)
    {
        retryPolicy = new RetryPolicy(sl);
    }
}
