/*
 * Client for a shard discovery service built on ShardClient. The constructor builds a retry policy
 * from the options and copies the HttpClient's default headers into a NameValueCollection. It also
 * stores m_createShardUrl as BaseUrl plus a resolved string. DeserializeObject runs a request
 * delegate and decodes its JSON body. It turns HTTP error responses into
 * ShardDiscoveryApiException carrying the status, body and headers.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Newtonsoft.Json;
using Calbedex.ShardDiscoveryService;

internal sealed class ShardDiscoveryClient : ShardClient
{
	private readonly RetryPolicy         _retryPolicy;
	private readonly NameValueCollection _defaultHeaders;
	private readonly string              m_createShardUrl;
	private readonly RestClient          _restClient = new RestClient();

	public ShardDiscoveryClient( HttpClient client, ClientOptions settings ) : base( settings.GetBaseUrl(), client )
	{
		_retryPolicy = new RetryPolicy( settings );
		_defaultHeaders = ExtractHeaders( client );
		m_createShardUrl = BaseUrl + StringResolver.Resolve( 539594644 );
	}

	private static NameValueCollection ExtractHeaders( HttpClient client )
	{
		var nameValue = new NameValueCollection();
		if( client?.DefaultRequestHeaders != null )
		{
			foreach( var kvp in client?.DefaultRequestHeaders )
			{
				// Only headers with at least one value are copied, and only their first value.
				if( kvp.Key != null && kvp.Value != null && kvp.Value.Any() )
					nameValue.Add( kvp.Key, kvp.Value.First() );
			}
		}

		return nameValue;
	}

	private T DeserializeObject<T>( Func<RestClient.RestResponse> func )
	{
		try
		{
			// The delegate runs inside the try, so a WebException from sending or reading is
			// caught below.
			string content = func().ReadContent();
			return JsonConvert.DeserializeObject<T>( content, JsonSerializerSettings );
		}
		catch( WebException ex )
		{
			// ex.Response is null when no response was received; the original exception is then
			// rethrown.
			if( ex.Response == null )
				throw;
			// Both the error response and its reader are disposed when the exception leaves this
			// block.
			using( HttpWebResponse response = (HttpWebResponse)ex.Response )
			using( var responseReader = new StreamReader( response.GetResponseStream() ) )
			{
				string result    = responseReader.ReadToEnd();
				var    responses = ConvertWebResponse( response.Headers );
				int    status    = (int)response.StatusCode;
				switch( status )
				{
					// Bodies with status 400, 404 or 429 are parsed as ProblemDetails and attached
					// to a typed exception. Any other status gets a generic exception whose
					// message includes the code.
					case 400 :
					case 404 :
					case 429 :
						var obj2 = JsonConvert.DeserializeObject<ProblemDetails>( result, JsonSerializerSettings );
						throw new ShardDiscoveryApiException<ProblemDetails>( StringResolver.Resolve( 539594550 ), status, result, responses, obj2, null );
					default : throw new ShardDiscoveryApiException( string.Format( StringResolver.Resolve( 539594514 ), status ), status, result, responses, null );
				}
			}
		}
	}

	private static IReadOnlyDictionary<string, IEnumerable<string>> ConvertWebResponse( WebHeaderCollection headerCollection )
	{
		// Every header name maps to its values, with null values replaced by an empty sequence.
		return headerCollection.AllKeys.ToDictionary( a => a, a =>
		{
			var values = headerCollection.GetValues( a );
			return values ?? Enumerable.Empty<string>();
		} );
	}
}
