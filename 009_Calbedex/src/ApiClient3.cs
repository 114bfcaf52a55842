/*
 * Runs a REST request and deserializes its response body into the requested type with the base
 * client's serializer settings, while an HTTP error raised as a WebException is turned into a
 * typed API exception. The constructor sets up a retry policy from the options, takes a snapshot
 * of the HttpClient's default headers and builds a request URL by appending a table string to the
 * base URL. On failure Execute reads the error body and response headers. It maps statuses 400,
 * 404 and 429 to an exception holding parsed ProblemDetails, and maps any other status to a
 * generic exception holding the raw text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json;

internal sealed class ApiClient3 : ApiClient4
{
    private readonly RetryPolicy retryPolicy;

    private readonly RestClient restClient = new RestClient();

    private readonly System.Collections.Specialized.NameValueCollection defaultHeaders;

    private readonly string requestUrl;

    public ApiClient3(HttpClient httpClient, ClientOptions options)
        : base(options.GetBaseUrl(), httpClient)
    {
        retryPolicy = new RetryPolicy(options);
        // The HttpClient may be null here; BuildHeaders then returns an empty collection.
        defaultHeaders = BuildHeaders(httpClient);
        requestUrl = GetBaseUrl() + StringTable.kjf(1874119681);
    }

    /// <summary>
    /// Keeps only the first value of each header and drops headers with a null name or no values.
    /// For example, Accept with values a and b is stored as Accept=a.
    /// </summary>
    private static System.Collections.Specialized.NameValueCollection BuildHeaders(HttpClient httpClient)
    {
        System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.IEnumerable<string>> keyValuePair = default;
        var nameValueCollection = new System.Collections.Specialized.NameValueCollection();
        if (httpClient?.DefaultRequestHeaders != null)
        {
            using System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.IEnumerable<string>>> enumerator = httpClient?.DefaultRequestHeaders.GetEnumerator();
            while (enumerator.MoveNext())
            {
                System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.IEnumerable<string>> current = enumerator.Current;
                keyValuePair = current;
                if (keyValuePair.Key == null)
                {
                    continue;
                }
                if (keyValuePair.Value != null && keyValuePair.Value.Any())
                {
                    nameValueCollection.Add(keyValuePair.Key, keyValuePair.Value.First());
                }
            }
        }
        return nameValueCollection;
    }

    /// <summary>
    /// The request delegate runs inside the try block, so a WebException from sending or from
    /// ReadContent is caught. Other exceptions, including JSON parse errors on a successful body,
    /// pass through unchanged.
    /// </summary>
    private T Execute<T>(Func<RestClient.RestResponse> request)
    {
        T result = default;
        HttpWebResponse httpWebResponse = default;
        StreamReader streamReader = default;
        try
        {
            T val = JsonConvert.DeserializeObject<T>(request().ReadContent(), GetSerializerSettings());
            result = val;
        }
        catch (WebException ex)
        {
            // A failure without an HTTP response is rethrown as it is.
            if (ex.Response == null)
            {
                throw;
            }
            httpWebResponse = (HttpWebResponse)ex.Response;
            try
            {
                streamReader = new StreamReader(httpWebResponse.GetResponseStream());
                try
                {
                    string text = streamReader.ReadToEnd();
                    System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>> responseHeaders = ToHeaderDictionary(httpWebResponse.Headers);
                    int num = (int)httpWebResponse.StatusCode;
                    switch (num)
                    {
                    // These statuses are parsed as ProblemDetails; if the error body is not valid
                    // JSON, the serializer's exception escapes instead of an ApiException.
                    case 400:
                    case 404:
                    case 429:
                        {
                            ProblemDetails error = JsonConvert.DeserializeObject<ProblemDetails>(text, GetSerializerSettings());
                            throw new ApiException<ProblemDetails>(StringTable.kjf(1874119651), num, text, responseHeaders, error, null);
                        }
                    }
                    // Every other status, including 5xx, ends here with the numeric code formatted
                    // into the message.
                    throw new ApiException3(string.Format(StringTable.kjf(1874119615), num), num, text, responseHeaders, null);
                }
                finally
                {
                    if (streamReader != null)
                    {
                        ((IDisposable)streamReader).Dispose();
                    }
                }
            }
            finally
            {
                // The outer finally disposes the response even if opening or reading its stream
                // throws.
                if (httpWebResponse != null)
                {
                    ((IDisposable)httpWebResponse).Dispose();
                }
            }
        }
        // Reached only on success, because every path through the catch block throws.
        return result;
    }

    private static System.Collections.Generic.IReadOnlyDictionary<string, System.Collections.Generic.IEnumerable<string>> ToHeaderDictionary(WebHeaderCollection collection)
    {
        string[] allKeys = collection.AllKeys;
        // Each header name maps to all of its values; a name with no values maps to an empty
        // sequence instead of null.
        return allKeys.ToDictionary(key => key, key => collection.GetValues(key) ?? Enumerable.Empty<string>());
    }
}
