/*
 * Adds caller-supplied default headers to an HttpClient after validating them, and maps an
 * authentication method to its descriptive text; invalid input raises ServiceException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

internal static class HttpExtensions
{
	public static void AddHeaders(this HttpClient client, Dictionary<string, string> headers)
	{
		if (headers == null)
		{
			return;
		}

		// All keys, then all values, are checked before any header is added, so an empty key or
		// value fails without changing the client.
		if (headers.Any((KeyValuePair<string, string> h) => string.IsNullOrEmpty(h.Key)))
		{
			throw new ServiceException(StringTable.qlt(-1170370696));
		}

		if (headers.Any((KeyValuePair<string, string> h) => string.IsNullOrEmpty(h.Value)))
		{
			string text = StringTable.qlt(-1170370643);
			throw new ServiceException(text + headers.First((KeyValuePair<string, string> h) => string.IsNullOrEmpty(h.Value)).Key + StringTable.qlt(-1170370632));
		}

		try
		{
			foreach (KeyValuePair<string, string> header in headers)
			{
				// Keys and values are trimmed. If Add fails, the error is rethrown wrapped, and
				// headers added earlier in the loop stay on the client.
				client.DefaultRequestHeaders.Add(header.Key.Trim(), header.Value.Trim());
			}
		}
		catch (Exception innerException)
		{
			throw new ServiceException(StringTable.qlt(-1170370664), innerException);
		}
	}

	public static string GetAuthDescription(this AuthMethod authType)
	{
		if (authType == AuthMethod.NordeBexAuth)
		{
			return StringTable.qlt(-1170370570);
		}

		if (authType == AuthMethod.ServiceToken)
		{
			return StringTable.qlt(-1170370621);
		}

		// Any method other than the two handled above throws, with the value formatted into the
		// message.
		string value = StringTable.qlt(-1170370604);
		throw new ServiceException(string.Format(value, authType));
	}
}
