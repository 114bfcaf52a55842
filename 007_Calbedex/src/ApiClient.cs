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

/// <summary>
/// A HTTP client for JSON requests. Uses <see cref="WebRequest"/> to
/// make requests.
/// </summary>
internal sealed class ApiClient
{
    private string _authHeader;
    private List<KeyValuePair<string, string>> _additionalHeaders;

    /// <summary>
    /// Returns the authorization header sent with each request.
    /// </summary>
    public string GetAuthorizationHeader()
    {
        return _authHeader;
    }

    /// <summary>
    /// Sets the authorization header sent with each request.
    /// </summary>
    public void SetAuthorizationHeader(string value)
    {
        _authHeader = value;
    }

    /// <summary>
    /// Additional headers to be specified in the request.
    /// </summary>
    public List<KeyValuePair<string, string>> GetExtraHeaders()
    {
        return _additionalHeaders;
    }

    /// <summary>
    /// Sets the additional headers to be specified in the request.
    /// </summary>
    public void SetExtraHeaders(List<KeyValuePair<string, string>> value)
    {
        _additionalHeaders = value;
    }

    /// <summary>
    /// Performs an HTTP GET request.
    /// </summary>
    /// <param name="url">The URL to send a GET request to.</param>
    /// <param name="queryParams">Parameters sent as request headers.</param>
    /// <returns>A <see cref="Response"/> wrapping the response.</returns>
    public Response Get(
        string url,
        NameValueCollection queryParams)
    {
        return Send(
            HttpMethod.Get,
            url,
            null,
            queryParams);
    }

    /// <summary>
    /// Performs an HTTP POST request.
    /// </summary>
    /// <param name="url">The URL to send the POST request to.</param>
    /// <param name="body">The body of the request.</param>
    /// <param name="queryParams">Parameters sent as request headers.</param>
    /// <returns>A <see cref="Response"/> wrapping the response.</returns>
    public Response Post(
        string url,
        object body,
        NameValueCollection queryParams)
    {
        return Send(
            HttpMethod.Post,
            url,
            body,
            queryParams);
    }

    /// <summary>
    /// Performs an HTTP PUT request.
    /// </summary>
    /// <param name="url">The URL to PUT the resource to.</param>
    /// <param name="body">The body of the request.</param>
    /// <param name="queryParams">Parameters sent as request headers.</param>
    /// <returns>A <see cref="Response"/> wrapping the response.</returns>
    public Response Put(
        string url,
        object body,
        NameValueCollection queryParams)
    {
        return Send(
            HttpMethod.Put,
            url,
            body,
            queryParams);
    }

    /// <summary>
    /// Performs an HTTP request to the given URL with the given method.
    /// </summary>
    /// <param name="method">The HTTP method to use to perform the request</param>
    /// <param name="url">The URL to perform the request to.</param>
    /// <param name="body">The body of the request (if applicable)</param>
    /// <param name="queryParams">Parameters sent as request headers.</param>
    /// <param name="secTimeout">Optional timeout applied to the request.</param>
    /// <returns>A <see cref="Response"/> wrapping the response.</returns>
    public Response Send(
        HttpMethod method,
        string url,
        object body,
        NameValueCollection queryParams,
        int? secTimeout = null)
    {
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

        request.Method = method.Method;
        request.Accept = "application/json; charset=utf-8";

        if (secTimeout.HasValue)
        {
            // HttpWebRequest reads both timeouts in milliseconds, so the value in seconds is
            // converted, and 30 gives a 30 second limit.
            request.Timeout = secTimeout.Value * 1000;
            request.ReadWriteTimeout = secTimeout.Value * 1000;
        }

        // The Authorization header is added only when one has been set; null means the request
        // goes out without it.
        if (GetAuthorizationHeader() != null)
            request.Headers.Add(HttpRequestHeader.Authorization, GetAuthorizationHeader());

        if (queryParams != null)
        {
            for (int i = 0; i < queryParams.AllKeys.Length; i++)
            {
                var key = queryParams.AllKeys[i];
                // SingleOrDefault throws when a key holds more than one value, so each key must
                // carry at most one value.
                var value = queryParams.GetValues(key).SingleOrDefault();

                // The parameters are written as request headers, not appended to the URL.
                // Restricted headers such as Content-Length throw when added through Headers.Add.
                request.Headers.Add(key, value);
            }
        }

        // Extra headers are added after the parameter headers; a repeated name is appended to the
        // existing header rather than replacing it.
        if (GetExtraHeaders() != null)
        {
            foreach (var header in GetExtraHeaders())
                request.Headers.Add(header.Key, header.Value);
        }

        string jsonBody = null;

        if (body != null)
        {
            string contentType;
            jsonBody = SerializeBody(body, out contentType);

            // The body is encoded as UTF-8 to match the charset in the JSON content type.
            byte[] postBytes = Encoding.UTF8.GetBytes(jsonBody);

            // The length must be set from the byte count before the request stream is opened; "é"
            // is one character but two bytes.
            request.ContentLength = postBytes.Length;
            request.ContentType = contentType;

            using (var postStream = request.GetRequestStream())
            {
                postStream.Write(postBytes, 0, postBytes.Length);
            }
        }

        // GetResponse raises WebException for many error statuses, so callers may get an exception
        // rather than a Response.
        return new Response((HttpWebResponse)request.GetResponse());
    }

    /// <summary>
    /// Serializes the body to a JSON string.
    /// </summary>
    /// <param name="body">The object to be serialized.</param>
    /// <param name="contentHeader">Where to output the content type header for
    /// the serialized object.</param>
    /// <returns>A serialized json string.</returns>
    public static string SerializeBody(object body, out string contentHeader)
    {
        if (body is NameValueCollection paramCollection)
        {
            // Form collections are sent as form-encoded text rather than JSON.
            contentHeader = "application/x-www-form-urlencoded";

            var data = paramCollection.ToString();

            if (data == "System.Collections.Specialized.NameValueCollection")
            {
                throw new ArgumentException(
                    "Something of bad type was passed.",
                    "body");
            }

            return data;
        }

        // Null properties are left out of the JSON entirely instead of being sent as null.
        JsonSerializerSettings jsonSettings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore
        };

        // Property names become camelCase, so FileName is sent as "fileName".
        jsonSettings.ContractResolver = new DefaultContractResolver
        {
            NamingStrategy = new CamelCaseNamingStrategy()
        };

        contentHeader = "application/json; charset=utf-8";
        return JsonConvert.SerializeObject(body, jsonSettings);
    }

    /// <summary>
    /// A wrapper for an HTTP response
    /// </summary>
    public sealed class Response
    {
        /// <summary>
        /// Internal HTTP response.
        /// </summary>
        private readonly HttpWebResponse _response;

        /// <summary>
        /// Constructor for Response class.
        /// </summary>
        /// <param name="response">An http response.</param>
        public Response(HttpWebResponse response)
        {
            _response = response;
        }

        /// <summary>
        /// Returns if the response was successfull.
        /// </summary>
        /// <returns>True or false.</returns>
        public bool IsSuccessStatusCode()
        {
            // Any 2xx code counts as success, including 204.
            var code = (int)_response.StatusCode;
            return code >= 200 && code < 300;
        }

        /// <summary>
        /// Returns the content of the response as a string.
        /// </summary>
        /// <returns>Response content as a string.</returns>
        public string ReadContent()
        {
            // A 204 response returns null without opening the stream and without throwing.
            if (_response.StatusCode == HttpStatusCode.NoContent)
            {
                _response.Close();
                return null;
            }

            string result;
            using (var s = _response.GetResponseStream())
            {
                using (StreamReader sr = new StreamReader(s))
                {
                    result = sr.ReadToEnd();
                }
            }

            // The body is read first so that the server's error text becomes the exception
            // message.
            if (!IsSuccessStatusCode())
                throw new WebException(result);

            return result;
        }
    }
}
