/*
 * Sends a JSON-serialized request entity as an HTTP POST and turns the reply into a typed result
 * or an HttpStatusException. A subclass supplies the route through GetRoute, and PostRequest joins
 * it to the base URL, adds version, client-name and application headers, then blocks on one
 * HttpClient shared by every instance. Each call gets its own cancellation timer, taken from the
 * per-entity-type timeout map, and both a non-200 reply and a cancellation surface as
 * HttpStatusException.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

internal abstract class ApiClientBase
{
    /// <summary>
    /// Shared by all subclasses and instances. Its six-minute Timeout is an outer limit that runs
    /// alongside each request's own token.
    /// </summary>
    private static readonly HttpClient httpClient = CreateHttpClient();

    // Fields
    private readonly string baseUrl;

    private readonly string clientName;

    private readonly CadApplication cadApplication;

    private readonly ReleaseVersion releaseVersion;

    /// <summary>
    /// Keyed by the runtime type of the request entity. It is never null after construction,
    /// because a null argument is replaced with an empty map.
    /// </summary>
    private readonly Dictionary<Type, TimeSpan> timeouts;

    public abstract string GetRoute();

    // Constructors
    protected ApiClientBase(string baseUrl, string clientName, string version, CadApplication application, Dictionary<Type, TimeSpan> timeouts)
    {
        this.baseUrl = baseUrl;
        this.clientName = clientName;
        releaseVersion = new ReleaseVersion(version);
        cadApplication = application;
        this.timeouts = timeouts == null
            ? new Dictionary<Type, TimeSpan>()
            : timeouts;
    }

    // Static methods
    private static HttpClient CreateHttpClient()
    {
        return new HttpClient
        {
            Timeout = TimeSpan.FromMinutes(6.0),
        };
    }

    // Instance methods
    protected TResponse PostRequest<TResponse>(EntityBase<TResponse> p, string p2) where TResponse : FileOperationResult
    {
        string value = JsonConvert.SerializeObject(p);
        Uri uri = new Uri(baseUrl + GetRoute());
        using (HttpRequestMessage httpRequestMessage = new HttpRequestMessage())
        {
            httpRequestMessage.Method = HttpMethod.Post;
            httpRequestMessage.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(StringTable.kjf(1874119548)));
            httpRequestMessage.Content = new StringContent(value, Encoding.UTF8);
            httpRequestMessage.Content.Headers.ContentType = new MediaTypeHeaderValue(StringTable.kjf(1874119548));
            httpRequestMessage.Headers.Add(StringTable.kjf(1874140917), releaseVersion.GetLabel());
            httpRequestMessage.Headers.Add(StringTable.kjf(1874117755), clientName);
            HttpRequestHeaders headers = httpRequestMessage.Headers;
            headers.Add(StringTable.kjf(1874117744), cadApplication.ToString());
            // p2 is resolved against the base with standard URI rules. If the base does not end in
            // '/', its last path segment is replaced by p2, and an absolute p2 replaces the base
            // entirely.
            httpRequestMessage.RequestUri = new Uri(uri, p2);
            try
            {
                using (CancellationTokenSource cancellationTokenSource = CreateCancellationTokenSource(p))
                {
                    using (HttpResponseMessage httpResponseMessage = Send(httpRequestMessage, cancellationTokenSource))
                    {
                        var awaiter2 = httpResponseMessage.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false)
                            .GetAwaiter();
                        string result = awaiter2.GetResult();
                        // Only 200 counts as success; any other code, including other 2xx codes,
                        // takes the error path.
                        if (httpResponseMessage.StatusCode == HttpStatusCode.OK)
                        {
                            return JsonConvert.DeserializeObject<TResponse>(result);
                        }

                        string correlationId = string.Empty;
                        string errorMessage;
                        // If the body is not a usable UploadError, either because parsing throws
                        // or because it yields null, the bare catch falls back to the reason
                        // phrase and the correlation id stays empty.
                        try
                        {
                            UploadError uploadError = JsonConvert.DeserializeObject<UploadError>(result);
                            errorMessage = uploadError.ErrorMessage;
                            correlationId = uploadError.CorrelationId;
                        }
                        catch
                        {
                            errorMessage = httpResponseMessage.ReasonPhrase;
                        }

                        throw new HttpStatusException(string.Format(StringTable.kjf(1874140899), httpResponseMessage.StatusCode, errorMessage, correlationId), httpResponseMessage.StatusCode);
                    }
                }
            }
            catch (OperationCanceledException inner)
            {
                // Both the per-request timer and HttpClient's own Timeout raise
                // OperationCanceledException subclasses, so either is reported as RequestTimeout,
                // with the original kept as the inner exception.
                throw new HttpStatusException(StringTable.kjf(1874140760), HttpStatusCode.RequestTimeout, inner);
            }
        }
    }

    private static HttpResponseMessage Send(HttpRequestMessage p, CancellationTokenSource p2)
    {
        // Blocks the calling thread until the response arrives. A null source means the request
        // has no per-request cancellation.
        return httpClient.SendAsync(p, p2?.Token ?? CancellationToken.None).ConfigureAwait(false).GetAwaiter().GetResult();
    }

    private CancellationTokenSource CreateCancellationTokenSource<TResponse>(EntityBase<TResponse> p) where TResponse : FileOperationResult
    {
        CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
        // Example: with no entry for the entity's type, or an entry of TimeSpan.Zero, the timer is
        // two minutes. An entry of ten minutes is still cut short by the shared client's
        // six-minute Timeout.
        if (!timeouts.TryGetValue(p.GetType(), out var value) || value == TimeSpan.Zero)
        {
            cancellationTokenSource.CancelAfter(TimeSpan.FromMinutes(2.0));
            return cancellationTokenSource;
        }

        cancellationTokenSource.CancelAfter(value);
        return cancellationTokenSource;
    }
}
