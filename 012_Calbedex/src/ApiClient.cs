/*
 * Sends synchronous HTTP requests through HttpWebRequest and wraps each reply in an ApiResponse.
 * Get, Post and Put all pass to Send. Send builds the request from the method, an optional
 * timeout, the stored auth token, the query collection and the stored header list, and turns a
 * non-null body into text through SerializeBody. Entries of the query collection are added as
 * request headers, not to the URL. The caller then calls ReadContent, which reads the reply and
 * throws a WebException carrying the body text when the status is outside 2xx.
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

internal sealed class ApiClient
{
	public sealed class ApiResponse
	{
		private readonly HttpWebResponse webResult;

		public ApiResponse(HttpWebResponse webResponse)
		{
			webResult = webResponse;
		}

		public bool IsSuccess()
		{
			// The status is cast to its number, so 204 counts as success and 301 or 404 do not.
			int num = (int)webResult.StatusCode;
			return num >= 200 && num < 300;
		}

		public string ReadContent()
		{
			// A 204 reply is closed and yields null without being read; any other reply is read in
			// full before the success check, so the error text becomes the exception message.
			if (webResult.StatusCode == HttpStatusCode.NoContent)
			{
				webResult.Close();
				return null;
			}
			string text = null;
			using (Stream stream = webResult.GetResponseStream())
			{
				using (StreamReader streamReader = new StreamReader(stream))
				{
					text = streamReader.ReadToEnd();
				}
			}
			if (!IsSuccess())
			{
				throw new WebException(text);
			}
			return text;
		}
	}

	private string authToken;

	private List<KeyValuePair<string, string>> headers;

	public string GetAuthToken()
	{
		return authToken;
	}

	public void SetAuthToken(string token)
	{
		authToken = token;
	}

	public List<KeyValuePair<string, string>> GetHeaders()
	{
		return headers;
	}

	public void SetHeaders(List<KeyValuePair<string, string>> headers)
	{
		this.headers = headers;
	}

	public ApiResponse Get(string url, NameValueCollection queries)
	{
		HttpMethod method = HttpMethod.Get;
		string url2 = url;
		NameValueCollection queries2 = queries;
		return Send(method, url2, null, queries2);
	}

	public ApiResponse Post(string url, object body, NameValueCollection queries)
	{
		HttpMethod method = HttpMethod.Post;
		string url2 = url;
		object body2 = body;
		return Send(method, url2, body2, queries);
	}

	public ApiResponse Put(string url, object body, NameValueCollection queries)
	{
		HttpMethod method = HttpMethod.Put;
		string url2 = url;
		object body2 = body;
		return Send(method, url2, body2, queries);
	}

	public ApiResponse Send(HttpMethod method, string url, object body, NameValueCollection queries, int? timeout = null)
	{
		HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
		webRequest.Method = method.Method;
		// Uses the same resource string that SerializeBody sets as the content type for
		// non-collection bodies.
		webRequest.Accept = ResourceStrings.Get(1900385865);
		// HttpWebRequest reads both timeouts in milliseconds; without a value the defaults stay in
		// force.
		if (timeout.HasValue)
		{
			int value = timeout.Value;
			webRequest.Timeout = value;
			webRequest.ReadWriteTimeout = value;
		}
		if (GetAuthToken() != null)
		{
			// The token is sent exactly as stored; no scheme prefix is added here.
			webRequest.Headers.Add(HttpRequestHeader.Authorization, GetAuthToken());
		}
		if (queries != null)
		{
			string[] allKeys = queries.AllKeys;
			foreach (string text in allKeys)
			{
				// SingleOrDefault throws InvalidOperationException when a key holds more than one
				// value.
				string value2 = queries.GetValues(text).SingleOrDefault();
				webRequest.Headers.Add(text, value2);
			}
		}
		if (GetHeaders() != null)
		{
			foreach (KeyValuePair<string, string> header in GetHeaders())
			{
				webRequest.Headers.Add(header.Key, header.Value);
			}
		}
		if (body != null)
		{
			string text2;
			string arg = SerializeBody(body, out text2);
			byte[] bytes = Encoding.UTF8.GetBytes(arg);
			// ContentLength is the UTF-8 byte count, not the character count, so "é" counts as 2,
			// and it must be set before the request stream is opened.
			webRequest.ContentLength = bytes.Length;
			webRequest.ContentType = text2;
			using (Stream stream = webRequest.GetRequestStream())
			{
				stream.Write(bytes, 0, bytes.Length);
			}
		}
		HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse();
		return new ApiResponse(webResponse);
	}

	public static string SerializeBody(object body, out string contentType)
	{
		// A NameValueCollection body gets the form content type and its ToString text; when that
		// text equals a fixed resource string, an ArgumentException is thrown instead.
		if (body is NameValueCollection nameValueCollection)
		{
			contentType = ResourceStrings.Get(1900385872);
			string text = nameValueCollection.ToString();
			if (text == ResourceStrings.Get(1900385800))
			{
				throw new ArgumentException(ResourceStrings.Get(1900386289), ResourceStrings.Get(1900386253));
			}
			return text;
		}
		// Null properties are left out and names become camelCase, so FolderId is written as
		// "folderId".
		JsonSerializerSettings settings = new JsonSerializerSettings
		{
			NullValueHandling = NullValueHandling.Ignore,
			ContractResolver = new DefaultContractResolver
			{
				NamingStrategy = new CamelCaseNamingStrategy()
			}
		};
		contentType = ResourceStrings.Get(1900385865);
		string result = JsonConvert.SerializeObject(body, settings);
		return result;
	}
}
