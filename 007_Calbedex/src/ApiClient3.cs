/*
 * Posts JSON requests to a remote service and turns the replies into typed results or
 * HttpStatusException errors. A derived class supplies the endpoint path. SendRequest appends that
 * path to the base address, resolves the per-call URL against it, adds version, data center and
 * application headers, and blocks on one HttpClient shared by every instance. Each call gets its
 * own cancellation source, whose delay comes from a per-request-type override or a two-minute
 * default. Any cancellation is reported as a request timeout.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SixLabors.ImageSharp;
using System.Threading;

internal abstract class ApiClient3
{
    private readonly string _baseAddress;
    private readonly string _dataCenter;
    private readonly CadApplication _application;
    private readonly ReleaseVersion _apiversion;
    /// <summary>
    /// Timeouts keyed by the runtime type of the request object; GetCancellationToken falls back to
    /// two minutes when the key is missing or the value is TimeSpan.Zero.
    /// </summary>
    private readonly Dictionary<Type, TimeSpan> _timeoutOverride;

    public abstract string GetEndpointPath();

    protected ApiClient3(string baseAddress, string dataCenter, string apiversion, CadApplication application, Dictionary<Type, TimeSpan> timeoutOverride)
    {
        _baseAddress = baseAddress;
        _dataCenter = dataCenter;
        // Parsing happens here, so an api version not of the form major.minor makes the
        // constructor throw ArgumentException.
        _apiversion = new ReleaseVersion(apiversion);
        _application = application;
        // A null map becomes an empty one, so lookups never need a null check.
        _timeoutOverride = timeoutOverride ?? new Dictionary<Type, TimeSpan>();
    }

    private static readonly HttpClient s_client = CreateClient();
    private static HttpClient CreateClient()
    {
        // Client-wide ceiling that applies alongside each call's own cancellation delay, so an
        // override longer than six minutes still ends at six.
        return new HttpClient { Timeout = TimeSpan.FromMinutes(6.0) };
    }

    protected TResponse SendRequest<TResponse>(EntityBase<TResponse> request, string postUrl) where TResponse : FileOperationResult
    {
        string s = JsonConvert.SerializeObject(request);
        // Plain string concatenation, so the base address and endpoint path have to join with the
        // right slash themselves.
        Uri _client = new Uri(_baseAddress + GetEndpointPath());

        using (var msg = new HttpRequestMessage())
        {
            msg.Method = HttpMethod.Post;
            msg.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

            msg.Content = new StringContent(s, Encoding.UTF8);
            msg.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");

            msg.Headers.Add(ResourceStringLoader.LookupString(1372514398), _apiversion.GetText());
            msg.Headers.Add(ResourceStringLoader.LookupString(1372533335), _dataCenter);
            msg.Headers.Add(ResourceStringLoader.LookupString(1372533340), _application.ToString());

            // postUrl is resolved by standard Uri rules: if the combined path has no trailing
            // slash its last segment is replaced, and an absolute postUrl replaces it entirely.
            msg.RequestUri = new Uri(_client, postUrl);

            try
            {
                using (CancellationTokenSource cts = this.GetCancellationToken(request))
                using (HttpResponseMessage response = SendAsync(msg, cts))
                {
                    // The body is read before the status check so that error replies can be parsed
                    // for their message; the call blocks the current thread.
                    var responseAsString = response.Content.ReadAsStringAsync().ConfigureAwait(false).GetAwaiter().GetResult();
                    
                    // Only 200 counts as success; any other status, including other 2xx codes,
                    // takes the error path.
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        return JsonConvert.DeserializeObject<TResponse>(responseAsString);
                    }
                    else
                    {
                        //As the error response content is of type "application/json"
                        //by reading the content response as string and deserializing the
                        //response in an object of type OperationResult2 we would be able to extract
                        //the reason phrase for the request call failure.
                        string errorMessage = String.Empty;
                        string correlationId = String.Empty;

                        try
                        {
                            // Invalid JSON makes the parse throw, and a body that deserializes to
                            // null makes the property read throw. Either way the catch falls back
                            // to the HTTP reason phrase, and the correlation id stays empty.
                            var errorResponse = JsonConvert.DeserializeObject<OperationResult2>(responseAsString);
                            errorMessage = errorResponse.ErrorMessage;
                            correlationId = errorResponse.CorrelationId;
                        }
                        catch
                        {
                            errorMessage = response.ReasonPhrase;
                        }

                        throw new HttpStatusException(string.Format("{0} - {1}. CorrelationId = \"{2}\"", response.StatusCode, errorMessage, correlationId), response.StatusCode);
                    }
                }
            }
            catch (OperationCanceledException ex)
            {
                // Covers both the per-request delay and the HttpClient timeout, since both surface
                // as OperationCanceledException.
                throw new HttpStatusException("Unable to complete request: HttpClient timeout exceeded", System.Net.HttpStatusCode.RequestTimeout, ex);
            }
        }
    }

    private static HttpResponseMessage SendAsync(HttpRequestMessage request, CancellationTokenSource cts)
    {
        return s_client.SendAsync(request, cts?.Token ?? CancellationToken.None).ConfigureAwait(false).GetAwaiter().GetResult();
    }

    private CancellationTokenSource GetCancellationToken<TResponse>(EntityBase<TResponse> request) where TResponse : FileOperationResult
    {
        var cts = new CancellationTokenSource();
        // Example: an override of 30 seconds for the request's type cancels after 30 seconds,
        // while no entry or TimeSpan.Zero gives two minutes.
        if (!_timeoutOverride.TryGetValue(request.GetType(), out TimeSpan value) || value == TimeSpan.Zero)
        {
            cts.CancelAfter(TimeSpan.FromMinutes(2.0));
            return cts;
        }
        else
        {
            cts.CancelAfter(value);
            return cts;
        }
    }
}
