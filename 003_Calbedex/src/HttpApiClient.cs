/*
 * Sends HTTP requests through HttpWebRequest and wraps the reply. Send layers the stored
 * authorization, the per-call headers and the stored default headers onto each request, and
 * serializes any body as form data or camelCase JSON. It returns an ApiResponse whose ReadContent
 * reads the body and turns a non-2xx reply into a WebException carrying that body.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

internal sealed class HttpApiClient
{
    /// <summary>
    /// Both stored values apply to every later Send until replaced; a null value skips that step.
    /// </summary>
    private string authorization;
    private List<KeyValuePair<string, string>> defaultHeaders;

    public string GetAuthorization()
    {
        return authorization;
    }

    public void SetAuthorization(string value)
    {
        authorization = value;
    }

    public List<KeyValuePair<string, string>> GetDefaultHeaders()
    {
        return defaultHeaders;
    }

    public void SetDefaultHeaders(List<KeyValuePair<string, string>> headers)
    {
        defaultHeaders = headers;
    }

    public ApiResponse Get(string url, NameValueCollection headers)
    {
        return Send(HttpMethod.Get, url, null, headers, null);
    }

    public ApiResponse Post(string url, object body, NameValueCollection headers)
    {
        return Send(HttpMethod.Post, url, body, headers, null);
    }

    public ApiResponse Put(string url, object body, NameValueCollection headers)
    {
        return Send(HttpMethod.Put, url, body, headers, null);
    }

    public ApiResponse Send(HttpMethod method, string url, object body, NameValueCollection headers, int? timeout)
    {
        var request = (HttpWebRequest)WebRequest.Create(url);
        request.Method = method.Method;
        request.Accept = StringTable.Get(1859496940);

        // The timeout is in milliseconds and covers both the response wait and stream reads and
        // writes. Null keeps the request's defaults.
        if (timeout.HasValue)
        {
            request.Timeout = timeout.Value;
            request.ReadWriteTimeout = timeout.Value;
        }

        if (GetAuthorization() != null)
        {
            request.Headers.Add(HttpRequestHeader.Authorization, GetAuthorization());
        }

        if (headers != null)
        {
            foreach (var key in headers.AllKeys)
            {
                // SingleOrDefault throws if a key carries more than one value, so each per-call
                // header must have at most one value.
                request.Headers.Add(key, headers.GetValues(key).SingleOrDefault());
            }
        }

        if (GetDefaultHeaders() != null)
        {
            foreach (var header in GetDefaultHeaders())
            {
                request.Headers.Add(header.Key, header.Value);
            }
        }

        if (body != null)
        {
            string contentType;
            var content = Serialize(body, out contentType);
            // ContentLength is the UTF-8 byte count, not the character count. It and ContentType
            // must be set before GetRequestStream opens the body.
            var bytes = Encoding.UTF8.GetBytes(content);
            request.ContentLength = bytes.Length;
            request.ContentType = contentType;

            using (var stream = request.GetRequestStream())
            {
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        // The response is neither read nor closed here; it is released only through
        // ApiResponse.ReadContent.
        return new ApiResponse((HttpWebResponse)request.GetResponse());
    }

    public static string Serialize(object body, out string contentType)
    {
        // A NameValueCollection is sent as form data using its ToString text. A result equal to a
        // fixed table string is rejected with ArgumentException.
        var form = body as NameValueCollection;
        if (form != null)
        {
            contentType = StringTable.Get(1859496475);
            var encoded = form.ToString();
            if (encoded == StringTable.Get(1859496499))
            {
                throw new ArgumentException(StringTable.Get(1859496564), StringTable.Get(1859496552));
            }

            return encoded;
        }

        // Null properties are omitted and names are camelCased, so a property UserName is sent as
        // userName.
        var settings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            ContractResolver = new DefaultContractResolver { NamingStrategy = new CamelCaseNamingStrategy() }
        };

        contentType = StringTable.Get(1859496940);
        return JsonConvert.SerializeObject(body, settings);
    }

    public sealed class ApiResponse
    {
        private readonly HttpWebResponse response;

        public ApiResponse(HttpWebResponse response)
        {
            this.response = response;
        }

        public bool IsSuccess()
        {
            // 200 through 299 count as success; for example 204 succeeds and 304 does not.
            var status = (int)response.StatusCode;
            return status >= 200 && status < 300;
        }

        public string ReadContent()
        {
            // A 204 reply is closed without reading and yields null, even though it counts as
            // success.
            if (response.StatusCode == HttpStatusCode.NoContent)
            {
                response.Close();
                return null;
            }

            string content;
            using (var stream = response.GetResponseStream())
            using (var reader = new StreamReader(stream))
            {
                content = reader.ReadToEnd();
            }

            // The body is read before the status check so that the exception message carries the
            // response text.
            if (!IsSuccess())
            {
                throw new WebException(content);
            }

            return content;
        }
    }
}
