/*
 * Hashes bytes, streams or strings with SHA-256. The Sha256 methods return standard Base64 text.
 * The token methods rewrite that text by turning '+' into '-' and '/' into '_' and removing a
 * looked-up string. ComputeHexDigest instead formats each hash byte with a looked-up format
 * string. Null input yields null everywhere except ComputeHexDigest, which passes it to
 * Encoding.ASCII.GetBytes, and that call throws.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

internal sealed class UrlSafeHasher
{
	private static string CleanHash(string hash)
	{
		return hash.Replace('+', '-').Replace('/', '_').Replace(ResourceStringLoader.LookupString(1372469431), string.Empty);
	}

	public static string ComputeToken(byte[] bytes)
	{
		if (bytes == null)
		{
			return null;
		}
		return CleanHash(ComputeBytesSha256(bytes));
	}

	public static string ComputeStreamToken(Stream stream)
	{
		if (stream == null)
		{
			return null;
		}
		return CleanHash(ComputeStreamSha256(stream));
	}

	public static string ComputeStreamSha256(Stream stream)
	{
		if (stream == null)
		{
			return null;
		}
		// The stream is hashed from its current position to its end.
		return Convert.ToBase64String(new SHA256CryptoServiceProvider().ComputeHash(stream));
	}

	public static string ComputeBytesSha256(byte[] bytes)
	{
		if (bytes == null)
		{
			return null;
		}
		return Convert.ToBase64String(new SHA256CryptoServiceProvider().ComputeHash(bytes));
	}

	public static string ComputeStringSha256(string textToHash)
	{
		if (textToHash == null)
		{
			return null;
		}
		return ComputeBytesSha256(Encoding.UTF8.GetBytes(textToHash));
	}

	public static string ComputeHexDigest(string textToHash)
	{
		using (SHA256 sHA = SHA256.Create())
		{
			// ASCII encoding turns each non-ASCII character into '?', so strings that differ only
			// in such characters hash alike; ComputeStringSha256 uses UTF-8 instead.
			byte[] result = sHA.ComputeHash(Encoding.ASCII.GetBytes(textToHash));
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < result.Length; i++)
			{
				stringBuilder.Append(result[i].ToString(ResourceStringLoader.LookupString(1372570625)));
			}
			return stringBuilder.ToString();
		}
	}
}
