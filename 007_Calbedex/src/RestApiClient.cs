/*
 * Calls a JSON REST API through ApiClientBase2, turning response bodies into typed objects and
 * HTTP failures into typed exceptions. The constructor captures the endpoint, an Authenticator,
 * the HttpClient's default headers and a base URL. Deserialize runs a supplied request and parses
 * its content with the settings from emy().
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

sealed class RestApiClient : ApiClientBase2
{
	private readonly Authenticator authenticator;
	private readonly NameValueCollection defaultHeaders;
	private readonly string baseUrl;
	private readonly ApiClient apiClient = new();

	public RestApiClient(HttpClient httpClient, ServiceClientOptions apiEndpointProvider) : base(apiEndpointProvider.GetEndpointUrl(), httpClient)
	{
		authenticator = new(apiEndpointProvider);
		defaultHeaders = ReadDefaultHeaders(httpClient);
		baseUrl = emw() + ResourceStringLoader.LookupString(1372535341);
	}

	private static NameValueCollection ReadDefaultHeaders(HttpClient httpClient)
	{
		NameValueCollection o = new();
		if (httpClient?.DefaultRequestHeaders is not null)
		{
			// Only the first value of each header is copied, and headers with no values are
			// dropped.
			foreach (KeyValuePair<string, IEnumerable<string>> x in httpClient?.DefaultRequestHeaders)
			{
				if (x.Key is not null && x.Value is not null && x.Value.Any())
				{
					o.Add(x.Key, x.Value.First());
				}
			}
		}
		return o;
	}

	private T Deserialize<T>(Func<ApiClient.Response> httpMetaResponseProvider)
	{
		T result = default;
		try
		{
			result = JsonConvert.DeserializeObject<T>(httpMetaResponseProvider().ReadContent(), emy());
		}
		catch (WebException ex)
		{
			// Without a response there is no status or body to report, so the original exception
			// propagates.
			if (ex.Response == null)
			{
				throw;
			}
			using HttpWebResponse response = (HttpWebResponse)ex.Response;
			using StreamReader reader = new(response.GetResponseStream());
			var json = reader.ReadToEnd();
			var headers = ReadHeaders(response.Headers);
			var statusCode = (int)response.StatusCode;
			switch (statusCode)
			{
				// These codes have their body parsed as ProblemDetails into the thrown exception;
				// any other code gets a generic exception carrying the raw body and headers.
				case 400:
				case 404:
				case 429:
					var content = JsonConvert.DeserializeObject<ProblemDetails>(json, emy());
					throw new ApiResponseException<ProblemDetails>(ResourceStringLoader.LookupString(1372536271), statusCode, json, headers, content, null);
				default:
					throw new ApiException2(string.Format(ResourceStringLoader.LookupString(1372536211), statusCode), statusCode, json, headers, null);
			}
		}

		return result;
	}

	private static IReadOnlyDictionary<string, IEnumerable<string>> ReadHeaders(WebHeaderCollection headers) =>
			headers.AllKeys.ToDictionary(e => e, e => headers.GetValues(e) ?? Enumerable.Empty<string>());
}
