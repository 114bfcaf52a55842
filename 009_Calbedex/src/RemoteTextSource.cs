/// <summary>
/// Supplies a name by fetching text over HTTP from a URL built from a deployment environment. When
/// the fetch fails or returns blank text, it asks an optional fallback node instead. AddChild
/// accepts a fallback only if that node has no fallback of its own, so chains stay one level deep.
/// A single static HttpClient is shared by every instance.
/// </summary>
internal sealed class RemoteTextSource : IHierarchyNode
{
    private readonly string sourceUrl;
    private IHierarchyNode fallback;

    private static readonly System.Net.Http.HttpClient httpClient = CreateHttpClient();
    private static readonly System.TimeSpan requestTimeout = System.TimeSpan.FromSeconds(30.0);

    public RemoteTextSource(DeploymentEnvironment jobServerFunction)
    {
        // The path combines the lowercased environment name with "url.txt".
        sourceUrl = AppUtilities.JoinUrlPath("https://client-tasks.example", new string[] { jobServerFunction.ToString().ToLowerInvariant(), "url.txt" });
    }

    public string GetNodeName()
    {
        string text = RequestText();
        if (string.IsNullOrWhiteSpace(text))
        {
            // This yields null when there is no fallback.
            return fallback?.GetNodeName();
        }

        return text;
    }

    private string RequestText()
    {
        // The request is cancelled after 30 seconds, and the async calls are waited on
        // synchronously.
        try
        {
            using System.Threading.CancellationTokenSource cancellationTokenSource = new System.Threading.CancellationTokenSource(requestTimeout);
            using System.Net.Http.HttpResponseMessage httpResponseMessage = httpClient.GetAsync(sourceUrl, cancellationTokenSource.Token).ConfigureAwait(continueOnCapturedContext: false).GetAwaiter()
                .GetResult();
            // A non-success status throws here and ends in the catches below.
            httpResponseMessage.EnsureSuccessStatusCode();
            // Only an explicit zero Content-Length is treated as empty. A missing length still
            // goes on to read the body.
            if (httpResponseMessage.Content.Headers.ContentLength == 0L)
            {
                FileLogger.Error("JC: Request server access URL failed. Received empty server URL response: " + sourceUrl + ". This will cause failures", null);
                return null;
            }

            string result = httpResponseMessage.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false).GetAwaiter()
                .GetResult();
            FileLogger.Info("Request server access URL: Received RPC server URL", null);
            return result;
        }
        catch (System.Net.Http.HttpRequestException ex)
        {
            // Every failure returns null, which makes GetNodeName use the fallback.
            FileLogger.Error("JC: Request server access URL failed", ex);
            return null;
        }
        catch (System.Exception ex2)
        {
            FileLogger.Error("JC:  Request server access URL failed with error", ex2);
            return null;
        }
    }

    private static System.Net.Http.HttpClient CreateHttpClient()
    {
        return new System.Net.Http.HttpClient();
    }

    public bool HasChildren()
    {
        // A true result means a fallback node is set.
        return fallback != null;
    }

    public IHierarchyNode AddChild(IHierarchyNode t)
    {
        // A node that already has a fallback is refused. The method returns null and keeps the
        // current fallback.
        if (t.HasChildren())
        {
            FileLogger.Warn("Serious Error: JC: Cascading Proxy Provider connections not allowed! Revert to open proxy publisher.", null);
            return null;
        }

        fallback = t;
        return this;
    }
}
