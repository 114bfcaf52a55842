/*
 * MD5 digests of strings, byte arrays, streams and file sets, rendered as Base64, URL-safe Base64
 * or lowercase hex. The URL-safe overloads reuse the Base64 ones and then rewrite the alphabet.
 * Null input gives null everywhere except in the hex and file-set methods.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

internal static class Hashing
{
	/// <summary>
	/// Swaps '+' and '/' for '-' and '_' and drops the '=' padding, so a 16-byte MD5 goes from 24
	/// Base64 characters to 22.
	/// </summary>
	private static string LightBase64Encode(string value)
	{
		return value.Replace('+', '-').Replace('/', '_').Replace("=", string.Empty);
	}

	public static string ComputeUrlSafeHash(string text)
	{
		if (text == null)
		{
			return null;
		}
		return LightBase64Encode(ComputeMd5Base64(text));
	}

	public static string ComputeUrlSafeHash(byte[] data)
	{
		if (data == null)
		{
			return null;
		}
		return LightBase64Encode(ComputeMd5Base64(data));
	}

	public static string ComputeUrlSafeHash(Stream stream)
	{
		if (stream == null)
		{
			return null;
		}
		return LightBase64Encode(ComputeMd5Base64(stream));
	}

	/// <summary>
	/// Hashes the UTF-16 little-endian bytes, so "A" feeds two bytes (0x41, 0x00), and its digest
	/// differs from the ASCII-based one in ComputeMd5Hex.
	/// </summary>
	public static string ComputeMd5Base64(string text)
	{
		if (text == null)
		{
			return null;
		}
		return ComputeMd5Base64(Encoding.Unicode.GetBytes(text));
	}

	public static string ComputeMd5Base64(byte[] data)
	{
		if (data == null)
		{
			return null;
		}
		return Convert.ToBase64String(new MD5CryptoServiceProvider().ComputeHash(data));
	}

	public static string ComputeMd5Base64(Stream stream)
	{
		if (stream == null)
		{
			return null;
		}
		return Convert.ToBase64String(new MD5CryptoServiceProvider().ComputeHash(stream));
	}

	public static string ComputeMd5Hex(string text)
	{
		using (MD5 md5 = MD5.Create())
		{
			// Non-ASCII characters become '?' before hashing, and a null text throws here.
			byte[] input = Encoding.ASCII.GetBytes(text);
			byte[] hash = md5.ComputeHash(input);
			StringBuilder builder = new StringBuilder();
			for (int i = 0; i < hash.Length; i++)
			{
				builder.Append(hash[i].ToString("x2"));
			}
			return builder.ToString();
		}
	}

	public static string CreateToken()
	{
		// The 16 bytes of a fresh GUID give a 22-character token.
		string hash = ComputeUrlSafeHash(Guid.NewGuid().ToByteArray());
		return hash.Replace("/", string.Empty).Replace("+", string.Empty);
	}

	public static string ComputeFilesHash(IEnumerable<string> paths)
	{
		// Sorting makes the digest independent of input order. Each file adds its lowercased path
		// as UTF-8 and then its content, and the last file's content closes the hash.
		List<string> sorted = paths.OrderBy(path => path).ToList();
		MD5 md5 = MD5.Create();
		int count = sorted.Count;
		int index = 0;
		foreach (string path in sorted)
		{
			byte[] nameBytes = Encoding.UTF8.GetBytes(path.ToLower());
			md5.TransformBlock(nameBytes, 0, nameBytes.Length, nameBytes, 0);
			byte[] content = File.ReadAllBytes(path);
			if (index == count - 1)
			{
				md5.TransformFinalBlock(content, 0, content.Length);
			}
			else
			{
				md5.TransformBlock(content, 0, content.Length, content, 0);
			}
			index++;
		}
		return Convert.ToBase64String(md5.Hash);
	}
}
