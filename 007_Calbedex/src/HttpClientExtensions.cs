/*
 * Adds checked default headers to an HttpClient and maps an AuthMethod to its scheme string. Every
 * failure is reported as the aliased AppException.
 */
using ApiException = AppException;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

internal static class HttpClientExtensions
{
    public static void AddHeaders(this HttpClient target, Dictionary<string, string> headers)
	{
		if (headers == null) {
			return;
		}

		// Both checks run before any header is added, so a bad key or value leaves the client's
		// headers unchanged.
		if (headers.Any(keyValue => string.IsNullOrEmpty(keyValue.Key))) {
			throw new ApiException(ResourceStringLoader.LookupString(1372536740));
		}
		if (headers.Any(keyValue => string.IsNullOrEmpty(keyValue.Value))) {
			throw new ApiException(
				ResourceStringLoader.LookupString(1372536689) +
				headers.First(keyValue => string.IsNullOrEmpty(keyValue.Value)).Key +
				ResourceStringLoader.LookupString(1372536676));
		}

		// Add can still fail partway through, and pairs already added stay on the client while the
		// error is wrapped.
		try
		{
			foreach (var pair in headers)
			{
				target.DefaultRequestHeaders.Add(pair.Key.Trim(), pair.Value.Trim());
			}
		}
		catch (Exception e)
		{
			throw new ApiException(ResourceStringLoader.LookupString(1372536644), e);
		}
	}

	public static string GetAuthScheme(this AuthMethod tokenType)
	{
		switch (tokenType)
		{
			case AuthMethod.NordeBexAuth:
				return ResourceStringLoader.LookupString(1372536618);
			case AuthMethod.ServiceToken:
				return ResourceStringLoader.LookupString(1372536607);
		}
		// Any AuthMethod value other than the two above ends here.
		throw new ApiException(string.Format(ResourceStringLoader.LookupString(1372536584), tokenType));
	}
}
