/*
 * Makes blocking HTTP calls with HttpWebRequest. The bearer token and custom headers are stored on
 * the instance and applied to every request that Send builds. Get, Post and Put all delegate to
 * Send with no timeout. Send serializes any body through SerializeBody, either as form encoding or
 * as camel-case JSON. The response is wrapped in RestResponse, whose ReadContent reads the body
 * and throws for a non-2xx status.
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

internal sealed class RestClient
{
    /// <summary>
    /// Sent verbatim as the Authorization header, so the value must already carry any scheme
    /// prefix.
    /// </summary>
    string _authorization;
    List<KeyValuePair<string, string>> _headers;

    #region Properties...

    public string GetBearerToken()
    {
        return _authorization;
    }

    public void SetBearerToken(string value)
    {
        _authorization = value;
    }

    public List<KeyValuePair<string, string>> GetCustomHeaders()
    {
        return _headers;
    }

    public void SetCustomHeaders(List<KeyValuePair<string, string>> value)
    {
        _headers = value;
    }

    #endregion Properties...

    public RestResponse Get(string url, NameValueCollection parameters)
    {
        return Send(HttpMethod.Get, url, null, parameters, null);
    }

    public RestResponse Post(string url, object body, NameValueCollection parameters)
    {
        return Send(HttpMethod.Post, url, body, parameters, null);
    }

    public RestResponse Put(string url, object body, NameValueCollection parameters)
    {
        return Send(HttpMethod.Put, url, body, parameters, null);
    }

    /// <summary>
    /// The path is used as the complete URL. One timeout value in milliseconds sets both the
    /// connect/response timeout and the stream read/write timeout. When it is null, the framework
    /// defaults remain.
    /// </summary>
    public RestResponse Send(HttpMethod method, string path, object body, NameValueCollection parameters, int? timeout)
    {
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(path);
        request.Method = method.Method;
        request.Accept = "application/json";
        if (timeout != null)
        {
            request.Timeout = (int)timeout;
            request.ReadWriteTimeout = (int)timeout;
        }

        if (GetBearerToken() != null)
        {
            request.Headers.Add(HttpRequestHeader.Authorization, GetBearerToken());
        }

        // These parameters become request headers, not query-string values. SingleOrDefault throws
        // if a key holds more than one value.
        if (parameters != null)
        {
            foreach (string key in parameters.AllKeys)
            {
                string val = parameters.GetValues(key).SingleOrDefault();
                request.Headers.Add(key, val);
            }
        }

        // Custom headers are added after the parameters. A name that appears in both places gets
        // both values.
        if (GetCustomHeaders() != null)
        {
            foreach (KeyValuePair<string, string> kv in GetCustomHeaders())
            {
                request.Headers.Add(kv.Key, kv.Value);
            }
        }

        string requestBody = null;
        if (body != null)
        {
            string contentType;
            requestBody = SerializeBody(body, out contentType);

            // ContentLength must be counted in UTF-8 bytes, not characters: "é" is one character
            // but two bytes. It must also be set before GetRequestStream is called.
            byte[] requestData = Encoding.UTF8.GetBytes(requestBody);
            request.ContentLength = requestData.Length;
            request.ContentType = contentType;

            // Disposing the stream finishes the upload before GetResponse is called.
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(requestData, 0, requestData.Length);
            }

        }
        
        return new RestResponse((HttpWebResponse)request.GetResponse());
        
    }

    /// <summary>
    /// A key with several values produces repeated pairs, so a={1,2} becomes "a=1&amp;a=2". A key
    /// whose values are null contributes nothing.
    /// </summary>
    public static string SerializeBody(object body, out string contentType)
    {
        // ad hoc handling for URL encoded form
        NameValueCollection nvc = body as NameValueCollection;
        if (nvc != null)
        {
            contentType = "application/x-www-form-urlencoded";

            string s = string.Join("&", nvc.AllKeys.SelectMany(k => (nvc.GetValues(k) ?? new string[0])
                .Select(v => WebUtility.UrlEncode(k) + "=" + WebUtility.UrlEncode(v))));
            // An empty collection is rejected instead of sending an empty body.
            if (s.Length == 0)
            {
                throw new ArgumentException("A NameValueCollection request body was specified without any parameters" + 
                    "that would produce an empty request body. This is not supported. Parameters: ", "body");
            }

            return s;
        }

        // the real use case: json
        JsonSerializerSettings serializerSettings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            ContractResolver = new DefaultContractResolver
            {
                NamingStrategy = new CamelCaseNamingStrategy()
            }
        };

        // Null properties are omitted, and property names are written in camel case.
        contentType = "application/json";
        return JsonConvert.SerializeObject(body, serializerSettings);
    }

    #region RestResponse class...

    /// <summary>
    /// This class is the live result of a REST call executed against the backend.
    /// </summary>
    public sealed class RestResponse
    {
        /// <summary>
        /// The response stream can be read only once, so ReadContent should be called a single time
        /// per response.
        /// </summary>
        readonly HttpWebResponse _resp;

        public RestResponse(HttpWebResponse resp)
        {
            _resp = resp;
        }

        /// <summary>
        /// Only status codes from 200 through 299 count as success.
        /// </summary>
        public bool IsSuccess()
        {
            int statusCode = (int)_resp.StatusCode;
            return statusCode >= 200 && statusCode < 300;
        }

        /// <summary>
        /// Returns the actual result
        /// </summary>
        public string ReadContent()
        {
            // A 204 response is closed and returns null without its stream being read.
            if (_resp.StatusCode == HttpStatusCode.NoContent)
            {
                _resp.Close();
                return null;
            }

            string responseString = null;

            // The body is read before the status is checked, so the server's error text becomes
            // the WebException message.
            using (Stream respStream = _resp.GetResponseStream())
            using (StreamReader sr = new StreamReader(respStream))
            {
                responseString = sr.ReadToEnd();
            }

            //check success
            if (!IsSuccess())
            {
                throw new WebException(responseString);
            }

            return responseString;
        }
    }

    #endregion RestResponse class...
}
