/*
 * Sends API calls through an HTTP client to a server taken from the client options, deserializing
 * JSON bodies into typed results. Execute runs a request factory and, when a WebException carries
 * an HTTP response, reads its body and headers to raise a typed API exception.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net.Http;

internal sealed class ApiClient : ApiClientBase
{
   private readonly RequestFactory restApi;
   private readonly NameValueCollection headers;
   private readonly string path;
   private readonly RequestBuilder requestBuilder = new RequestBuilder();

   public ApiClient(HttpClient client, ClientOptions info)
      : base(info.GetApiServer(), client)
   {
      restApi = new RequestFactory(info);
      headers = GetHeaders(client);
      path = Server + "platform/api_limited/";
   }

   private static NameValueCollection GetHeaders(HttpClient client)
   {
      var headers = new NameValueCollection();
      if (client?.DefaultRequestHeaders != null)
      {
         foreach (var header in client?.DefaultRequestHeaders)
         {
            // Headers whose key or value list is missing or empty are skipped, and only the first
            // value of each header is kept; a null client gives an empty collection.
            if (header.Key != null && header.Value != null && header.Value.Any())
            {
               headers.Add(header.Key, header.Value.First());
            }
         }
      }

      return headers;
   }

   private T Execute<T>(Func<RequestBuilder.RequestDescriptor> factory)
   {
      try
      {
         var result = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(factory().Body, this.Settings);
         return result;
      }
      catch (System.Net.WebException err)
      {
         // A WebException here may carry no HTTP response. If it does
         // not, the response is null and the original exception is rethrown.
         var response = (System.Net.HttpWebResponse)err.Response;
         if (response == null)
         {
            throw;
         }
         using (response)
         using (var reader = new System.IO.StreamReader(response.GetResponseStream()))
         {
            var body = reader.ReadToEnd();
            var headers = GetHeaders(response.Headers);
            int status = (int)response.StatusCode;
            // Status 400, 404 and 429 bodies are parsed as ApiErrorResponse and attached to the
            // exception; any other status gets only the raw body, status and headers.
            switch (status)
            {
               case 400:
               case 404:
               case 429:
                  {
                     var error = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiErrorResponse>(body, this.Settings);
                     throw new ApiException<ApiErrorResponse>("API Error", status, body, headers, error, null);
                  }
               default:
                  throw new ApiStatusException($"CustomApi Error: {status}", status, body, headers, null);
            }
         }
      }
   }

   private static IReadOnlyDictionary<string, IEnumerable<string>> GetHeaders(System.Net.WebHeaderCollection headers)
   {
      // GetValues can return null for a key, so an empty sequence is substituted to keep every
      // dictionary value non-null.
      return headers
         .AllKeys
         .ToDictionary(e => e, e => headers.GetValues(e) ?? Enumerable.Empty<string>());
   }
}
