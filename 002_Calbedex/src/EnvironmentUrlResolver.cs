/*
 * Fetches a key over HTTP from a URL built for one environment, and can hand off to a chained
 * ICloneToken when the download gives nothing usable. The constructor fixes the URL. GetKey makes
 * a blocking download each time it is called, and Merge links the next token that GetKey falls
 * back to.
 */
using System;
using System.Net.Http;

internal sealed class EnvironmentUrlResolver : ICloneToken
{
	private readonly string url;

	private ICloneToken next;

	public EnvironmentUrlResolver(Calbedex.Plugins.Core.RPC.Environment environment)
	{
		// The URL is a fixed base, then the environment's enum name in lower case, then a fixed
		// last segment.
		url = PathHelper.CombineUrl(StringResolver.ResolveString(-1736855582), new string[] { environment.ToString().ToLowerInvariant(), StringResolver.ResolveString(-1736855755) });
	}

	public string GetKey()
	{
		string key = DownloadKey();
		// A null, empty or whitespace-only download goes to the chained token. With no token
		// merged, the result is null.
		if (string.IsNullOrWhiteSpace(key))
			return next?.GetKey();
		return key;
	}

	private string DownloadKey()
	{
		using (var client = new HttpClient())
		{
			try
			{
				// A failure inside GetAsync surfaces through .Result as an AggregateException, so
				// the general catch logs it. EnsureSuccessStatusCode throws HttpRequestException
				// directly.
				HttpResponseMessage response = client.GetAsync(url).Result;
				response.EnsureSuccessStatusCode();
				long? contentLength = response.Content.Headers.ContentLength;
				// Only a declared length of zero stops here. A missing Content-Length header
				// (null) still reads the body.
				if (contentLength == 0)
				{
					Logger.Error(StringResolver.ResolveString(-1736855778) + url + StringResolver.ResolveString(-1736855738), null);
					return null;
				}
				string content = response.Content.ReadAsStringAsync().Result;
				Logger.Info(StringResolver.ResolveString(-1736855728), null);
				return content;
			}
			catch (HttpRequestException ex)
			{
				Logger.Error(StringResolver.ResolveString(-1736855926), ex);
				return null;
			}
			catch (Exception ex)
			{
				Logger.Error(StringResolver.ResolveString(-1736855865), ex);
				return null;
			}
		}
	}

	public bool IsEmpty()
	{
		return next != null;
	}

	public ICloneToken Merge(ICloneToken token)
	{
		// Refuses a token whose IsEmpty is true: it logs a warning, returns null and leaves next
		// unchanged.
		if (token.IsEmpty())
		{
			Logger.Warning(StringResolver.ResolveString(-1736856064), null);
			return null;
		}
		next = token;
		return this;
	}
}
