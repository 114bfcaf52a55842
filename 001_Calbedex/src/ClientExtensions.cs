using System;
using System.Collections.Generic;
using System.Linq;

internal static class ClientExtensions
{
	/// <summary>
	/// Adds a range of http headers to a http client. Header names cannot be missing or empty.
	/// Header values cannot be null or empty. Leading and trailing whitespace is removed from both name and value.
	/// </summary>
	/// <param name="client">The client, which the headers are added to.</param>
	/// <param name="headers">The dictionary of headers, which are to be added.</param>
	/// <exception cref="AppException">If header is missing name or missing value, or cannot be added</exception>
	public static void AddDefaultHeaders(this System.Net.Http.HttpClient client, Dictionary<string, string> headers)
	{
		// A null dictionary adds nothing and does not throw.
		if (headers == null) { return; }

		// All names and values are checked before any header is added, so a bad entry leaves the
		// client untouched.
		if (headers.Any(header => string.IsNullOrEmpty(header.Key)))
			throw new AppException(StringResolver.Resolve(539594011));

		// The message names only the first key whose value is null or empty.
		if (headers.Any(header => string.IsNullOrEmpty(header.Value)))
			throw new AppException(StringResolver.Resolve(539594096)
				+ headers.First(header => string.IsNullOrEmpty(header.Value)).Key + StringResolver.Resolve(539594075));

		// Headers added before a failing one stay on the client; any failure is rethrown as
		// AppException with the cause kept.
		try
		{
			foreach (var keyValuePair in headers)
			{
				client.DefaultRequestHeaders.Add(keyValuePair.Key.Trim(), keyValuePair.Value.Trim());
			}
		}
		catch (Exception ex)
		{
			throw new AppException(StringResolver.Resolve(539593915), ex);
		}
	}


	/// <summary>
	/// Only the two listed credential types have a name; any other value throws.
	/// </summary>
	public static string ToAuthName(this CredentialType tokenType) =>
		tokenType switch
		{
			CredentialType.NordeBexAuth => StringResolver.Resolve(539593881),
			CredentialType.ServiceToken => StringResolver.Resolve(539593862),
			_ => throw new AppException(string.Format(StringResolver.Resolve(539593975), tokenType))
		};
}
