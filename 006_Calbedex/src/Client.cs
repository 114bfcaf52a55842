/*
 * Sends HTTP requests through HttpWebRequest and wraps the replies, and defines FluentValidation
 * rules for two property types. RestClient keeps an authorization token and a list of extra
 * headers, and Send adds both to every request. Get, Post and Put all route through Send with no
 * timeout. Send turns a body into text with SerializeBody and returns a RestResponse, whose
 * ReadContent reads the reply and throws when the status is outside 2xx. Each validation extension
 * adds one custom rule that collects failure messages built from looked-up strings.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using FluentValidation;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

internal sealed class RestClient
{
    /// <summary>
    /// While this is not null, Send sends it unchanged as the Authorization header on each request,
    /// so setting it back to null stops the header.
    /// </summary>
    private string authToken;
    /// <summary>
    /// SetExtraHeaders stores the caller's list itself rather than a copy, so later changes to that
    /// list show up in later requests.
    /// </summary>
    private List<KeyValuePair<string, string>> extraHeaders;

    public string GetAuthToken()
    {
        return authToken;
    }

    public void SetAuthToken(string token)
    {
        authToken = token;
    }

    public List<KeyValuePair<string, string>> GetExtraHeaders()
    {
        return extraHeaders;
    }

    public void SetExtraHeaders(List<KeyValuePair<string, string>> headers)
    {
        extraHeaders = headers;
    }

    /// <summary>
    /// Get, Post and Put pass a null timeout, so those requests keep HttpWebRequest's default
    /// timeouts.
    /// </summary>
    public RestResponse Get(string url, NameValueCollection headers)
    {
        return Send(HttpMethod.Get, url, null, headers, null);
    }

    public RestResponse Post(string url, object body, NameValueCollection headers)
    {
        return Send(HttpMethod.Post, url, body, headers, null);
    }

    public RestResponse Put(string url, object body, NameValueCollection headers)
    {
        return Send(HttpMethod.Put, url, body, headers, null);
    }

    /// <summary>
    /// Headers are added in a fixed order: Authorization first, then the per-call headers, then the
    /// extra headers.
    /// </summary>
    public RestResponse Send(HttpMethod method, string url, object body, NameValueCollection headers, int? timeout)
    {
        var request = (HttpWebRequest)WebRequest.Create(url);
        request.Method = method.Method;
        // Accept uses the same looked-up string that SerializeBody returns as the JSON content
        // type.
        request.Accept = ResourceStrings.lvj(-1597454031);
        // The timeout is in milliseconds and covers both the wait for a response and each stream
        // read or write; null leaves both at their defaults.
        if (timeout.HasValue)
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
            foreach (var key in headers.AllKeys)
            {
                // SingleOrDefault throws InvalidOperationException when a key holds more than one
                // value, so each key passed in headers must carry at most one value.
                var value = headers.GetValues(key).SingleOrDefault();
                request.Headers.Add(key, value);
            }
        }
        if (GetExtraHeaders() != null)
        {
            foreach (var header in GetExtraHeaders())
            {
                request.Headers.Add(header.Key, header.Value);
            }
        }
        if (body != null)
        {
            string contentType;
            var content = SerializeBody(body, out contentType);
            // ContentLength counts UTF-8 bytes, not characters; a body of "é" is one character but
            // two bytes.
            var bytes = Encoding.UTF8.GetBytes(content);
            // Both headers are set before GetRequestStream because HttpWebRequest rejects header
            // changes once the request stream has been opened.
            request.ContentLength = bytes.Length;
            request.ContentType = contentType;
            using (var stream = request.GetRequestStream())
            {
                stream.Write(bytes, 0, bytes.Length);
            }
        }
        return new RestResponse((HttpWebResponse)request.GetResponse());
    }

    /// <summary>
    /// The content type comes back through the out parameter, so Send can set a header that matches
    /// the chosen format.
    /// </summary>
    public static string SerializeBody(object body, out string contentType)
    {
        var form = body as NameValueCollection;
        if (form != null)
        {
            contentType = ResourceStrings.lvj(-1597454040);
            var content = form.ToString();
            // The collection's ToString text is compared with one looked-up string, and a match
            // throws ArgumentException instead of returning that body.
            if (content == ResourceStrings.lvj(-1597453968))
            {
                throw new ArgumentException(ResourceStrings.lvj(-1597454199), ResourceStrings.lvj(-1597454155));
            }
            return content;
        }
        // Any other body becomes JSON with null members left out and camel-case names; an object
        // with FirstName "Ann" and Note null serializes as {"firstName":"Ann"}.
        var settings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore
        };
        settings.ContractResolver = new DefaultContractResolver
        {
            NamingStrategy = new CamelCaseNamingStrategy()
        };
        contentType = ResourceStrings.lvj(-1597454031);
        return JsonConvert.SerializeObject(body, settings);
    }

    public sealed class RestResponse
    {
        private readonly HttpWebResponse webResponse;

        public RestResponse(HttpWebResponse response)
        {
            webResponse = response;
        }

        /// <summary>
        /// Any 2xx status counts as success: 204 gives true, while 199 and 300 give false.
        /// </summary>
        public bool IsSuccess()
        {
            var statusCode = (int)webResponse.StatusCode;
            return statusCode >= 200 && statusCode < 300;
        }

        public string ReadContent()
        {
            // A 204 reply closes the response and returns null without reading the response stream.
            if (webResponse.StatusCode == HttpStatusCode.NoContent)
            {
                webResponse.Close();
                return null;
            }
            string content;
            using (var stream = webResponse.GetResponseStream())
            {
                using (var reader = new StreamReader(stream))
                {
                    content = reader.ReadToEnd();
                }
            }
            // The body is read in full before the status check, so a failed reply's WebException
            // carries the response text as its message.
            if (!IsSuccess())
            {
                throw new WebException(content);
            }
            return content;
        }
    }
}

internal static class ValidationExtensions
{
    /// <summary>
    /// The rule adds a failure for each filled part, whether text, dropdown Value, SelectedKey,
    /// SelectedEntry or a date; a property with text "x" and a date set gets two failures. Each
    /// message is a shared prefix, then the property name, then a suffix for that check.
    /// </summary>
    public static IRuleBuilderOptionsConditions<T, BoxCadProperty> WithBlvValidation<T>(this IRuleBuilder<T, BoxCadProperty> ruleBuilder)
    {
        // A null property passes without failures. Every check runs, so one property can collect
        // several failures, each message built around GetPropertyName().
        return ruleBuilder.Custom((property, context) =>
        {
            if (property == null)
            {
                return;
            }
            if (!string.IsNullOrEmpty(property.GetTextValue()))
            {
                context.AddFailure(ResourceStrings.lvj(-1597503510) + property.GetPropertyName() + ResourceStrings.lvj(-1597503718));
            }
            // The checks on GetDropdown() members run only when GetDropdown() is not null; a null GetDropdown() adds no
            // failures.
            if (property.GetDropdown() != null)
            {
                if (!string.IsNullOrEmpty(property.GetDropdown().Value))
                {
                    context.AddFailure(ResourceStrings.lvj(-1597503510) + property.GetPropertyName() + ResourceStrings.lvj(-1597503675));
                }
                if (!string.IsNullOrEmpty(property.GetDropdown().SelectedKey))
                {
                    context.AddFailure(ResourceStrings.lvj(-1597503510) + property.GetPropertyName() + ResourceStrings.lvj(-1597503840));
                }
                if (property.GetDropdown().SelectedEntry != null)
                {
                    context.AddFailure(ResourceStrings.lvj(-1597503510) + property.GetPropertyName() + ResourceStrings.lvj(-1597503977));
                }
            }
            if (property.GetDateValue().HasValue)
            {
                context.AddFailure(ResourceStrings.lvj(-1597503510) + property.GetPropertyName() + ResourceStrings.lvj(-1597503928));
            }
        });
    }

    public static IRuleBuilderOptionsConditions<T, ColumnSpec> WithBtrValidation<T>(this IRuleBuilder<T, ColumnSpec> ruleBuilder)
    {
        return ruleBuilder.Custom((spec, context) =>
        {
            if (spec == null)
            {
                return;
            }
            // An empty uyb adds a failure but the later checks still run, and their messages then
            // begin with that empty value.
            if (string.IsNullOrEmpty(spec.uyb))
            {
                context.AddFailure(ResourceStrings.lvj(-1597505118));
            }
            // When GetNotes() is empty, the numeric block below is skipped, so this is the only
            // failure reported about the notes.
            if (string.IsNullOrEmpty(spec.GetNotes()))
            {
                context.AddFailure(spec.uyb + ResourceStrings.lvj(-1597505052));
            }
            // The three numeric checks apply only when GetNotes() is set and differs from the one value
            // named here. A null or zero value fails each check.
            if (!string.IsNullOrEmpty(spec.GetNotes()) && spec.GetNotes() != ResourceStrings.lvj(-1597488244))
            {
                // For example, notes set to some other value, uyd 0, site id 5 and a null end date
                // give two failures, one for uyd and one for the end date.
                if (!spec.uyd.HasValue || spec.uyd.Value == 0)
                {
                    context.AddFailure(spec.uyb + ResourceStrings.lvj(-1597505194));
                }
                if (!spec.GetUserSiteId().HasValue || spec.GetUserSiteId().Value == 0)
                {
                    context.AddFailure(spec.uyb + ResourceStrings.lvj(-1597505368));
                }
                if (!spec.GetEndDate().HasValue || spec.GetEndDate().Value == 0)
                {
                    context.AddFailure(spec.uyb + ResourceStrings.lvj(-1597505502));
                }
            }
        });
    }
}

internal sealed class SettingsDefaults : ComponentBase
{
    /// <summary>
    /// The value is read from the string lookup once, when the type is first initialized; the class
    /// adds nothing else to ComponentBase.
    /// </summary>
    private static readonly string nullArgumentValue = ResourceStrings.lvj(-1597437343);
}
