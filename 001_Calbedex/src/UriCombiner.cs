using System;
using System.Linq;

internal static class UriCombiner
{
	public static string CombineUrl(string baseUri, string relativeUri)
	{
		try
		{
			return new Uri(new Uri(baseUri), relativeUri).ToString();
		}
		catch (FormatException exception)
		{
			FileLogger.Error("Failed to form Uri '" + baseUri + "' and relative Uri '" + relativeUri, exception);
			return baseUri + relativeUri;
		}
	}

	public static string CombineUrlSegments(string baseUri, string[] relativeUris)
	{
		// The base ends with exactly one slash and slashes are trimmed from every segment, so each
		// join puts exactly one slash between parts.
		var uriCombine = baseUri.TrimEnd('/') + "/";
		var s2 = relativeUris.Select(s => s.TrimStart('/').TrimEnd('/'));

		// Aggregate without a seed throws on an empty segment array, so at least one segment is
		// required.
		var aggregate = s2.Aggregate((a, b) => a + "/" + b);

		uriCombine = CombineUrl(uriCombine, aggregate);

		// A last segment without a dot is treated as a folder and gets a trailing slash.
		if (!relativeUris[relativeUris.Length - 1].Contains("."))
		{
			uriCombine += "/";
		}

		return uriCombine;
	}
}
