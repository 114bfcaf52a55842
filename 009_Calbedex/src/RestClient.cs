using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;

/// <summary>
/// Synchronous HTTP client built on HttpWebRequest. It uses an optional stored Authorization value
/// and extra headers that are added to every request.
/// </summary>
internal sealed class RestClient
{
    private string _authorizationHeader;
    private List<KeyValuePair<string, string>> _extraHeaders;

    public string GetAuthToken()
    {
        return _authorizationHeader;
    }

    public void SetAuthToken(string value)
    {
        _authorizationHeader = value;
    }

    /// <summary>
    /// Gets the additional headers to include in the request
    /// </summary>
    public List<KeyValuePair<string, string>> GetHeaders()
    {
        return _extraHeaders;
    }

    public void SetHeaders(List<KeyValuePair<string, string>> value)
    {
        _extraHeaders = value;
    }

    /// <summary>
    /// Executes a GET request with no data.
    /// </summary>
    /// <param name="headers">Additional headers</param>
    public RestResponse Get(string url, NameValueCollection headers = null)
    {
        return Send(HttpMethod.Get, url, null, headers);
    }

    /// <summary>
    /// Executes a POST request, using a JSON string or object with the request data
    /// </summary>
    /// <param name="data">Data to post</param>
    /// <param name="headers">Additional headers</param>
    public RestResponse Post(string url, object data, NameValueCollection headers = null)
    {
        return Send(HttpMethod.Post, url, data, headers);
    }

    /// <summary>
    /// Executes a PUT request, using a JSON string or object with the request data
    /// </summary>
    /// <param name="data">Data to post</param>
    /// <param name="headers">Additional headers</param>
    public RestResponse Put(string url, object data, NameValueCollection headers = null)
    {
        return Send(HttpMethod.Put, url, data, headers);
    }

    /// <summary>
    /// Executes a GET, POST, DELETE or PUT request
    /// </summary>
    /// <param name="method">GET, POST, DELETE or PUT</param>
    /// <param name="data">Data to post</param>
    /// <param name="timeout">Timeout in milliseconds</param>
    public RestResponse Send(HttpMethod method, string url, object data, NameValueCollection headers = null, int? timeout = null)
    {
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

        request.Method = method.Method;
        request.Accept = "application/json";
        // The timeout is in milliseconds and covers both the connection and the stream reads. When
        // it is null, the request keeps the HttpWebRequest defaults.
        if (timeout != null)
        {
            request.Timeout = timeout.Value;
            request.ReadWriteTimeout = timeout.Value;
        }

        if (GetAuthToken() != null)
        {
            request.Headers.Add(HttpRequestHeader.Authorization, GetAuthToken());
        }

        if (headers != null)
        {
            foreach (string key in headers.AllKeys)
            {
                // SingleOrDefault throws if a header key has more than one value in the
                // collection.
                string xheaders = headers.GetValues(key).SingleOrDefault();
                request.Headers.Add(key, xheaders);
            }
        }

        if (GetHeaders() != null)
        {
            foreach (var header in GetHeaders())
            {
                request.Headers.Add(header.Key, header.Value);
            }
        }

        // The body is written only for non-null data, so a GET sends no content.
        if (data != null)
        {
            string json = SerializeBody(data, out string contentType);
            byte[] buffer = Encoding.UTF8.GetBytes(json);

            // The length is the byte count after UTF-8 encoding, not the string length, so
            // non-ASCII text gets the correct length.
            request.ContentLength = buffer.Length;
            request.ContentType = contentType;

            using (Stream ws = request.GetRequestStream())
            {
                ws.Write(buffer, 0, buffer.Length);
            }
        }

        // GetResponse throws WebException for non-success status codes, so IsSuccess normally only
        // sees codes it accepts.
        return new RestResponse((HttpWebResponse)request.GetResponse());
    }

    /// <summary>
    /// Gets the post data based on an input of name value collection (url encoded form) or an object
    /// </summary>
    public static string SerializeBody(object postData, out string contentType)
    {
        // Determine if this is a NameValueCollection that's being posted - if so, convert to WwwFormEncoded
        NameValueCollection nameValues = postData as NameValueCollection;

        if (nameValues != null)
        {
            contentType = "application/x-www-form-urlencoded";
            // ToString on a collection built by HttpUtility.ParseQueryString produces an encoded
            // query string; a plain NameValueCollection returns its type name instead, which the
            // next check rejects.
            string nameValueString = nameValues.ToString();

            if (nameValueString == "System.Collections.Specialized.NameValueCollection")
                throw new ArgumentException("Posted data cannot contain a NameValueCollection. Pass in the actual NameValueCollection that was passed to this method.", "postData");

            return nameValueString;
        }
        else
        {
            // otherwise treat it as Json.
            JsonSerializerSettings jsonSettings = new JsonSerializerSettings()
            {
                NullValueHandling = NullValueHandling.Ignore,
                // serializiy to camel case for javascript compatibility
                ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver
                {
                    NamingStrategy = new Newtonsoft.Json.Serialization.CamelCaseNamingStrategy()
                }
            };

            contentType = "application/json";
            string json = JsonConvert.SerializeObject(postData, jsonSettings);

            return json;
        }
    }

    public sealed class RestResponse
    {
        private readonly HttpWebResponse _response;

        public RestResponse(HttpWebResponse response)
        {
            _response = response;
        }

        public bool IsSuccess()
        {
            int statusCode = (int)_response.StatusCode;
            return statusCode >= 200 && statusCode < 300;
        }

        /// <summary>
        /// A 204 response returns null without reading the stream. For other codes the body is read
        /// once, and a non-2xx code throws with the body as the message.
        /// </summary>
        public string ReadContent()
        {
            if (_response.StatusCode == HttpStatusCode.NoContent)
            {
                _response.Close();
                return null;
            }

            string response = null;

            using (Stream stream = _response.GetResponseStream())
            {
                using (StreamReader reader = new StreamReader(stream))
                {
                    response = reader.ReadToEnd();
                }
            }

            if (!IsSuccess())
                throw new WebException(response);

            return response;
        }
    }
}
