/*
 * Produces MD5 digests of strings, byte arrays, streams and file sets as Base64, URL-safe Base64
 * or hex text. The URL-safe variants replace '+' and '/' with '-' and '_' and remove one more
 * looked-up string; GenerateToken applies this to a new Guid's bytes. Null input returns null for
 * every overload except ComputeMd5Hex and ComputeFilesHash.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

internal static class TokenHashing
{
    private static string MakeUrlSafe(string base64String)
    {
        return base64String.Replace('+', '-').Replace('/', '_').Replace(ResourceStringLoader.LookupString(1372469431), string.Empty);
    }

    public static string ComputeUrlSafeToken(string text)
    {
        if (text == null)
        {
            return null;
        }

        return MakeUrlSafe(ComputeHash(text));
    }

    public static string ComputeUrlSafeToken(byte[] bytes)
    {
        if (bytes == null)
        {
            return null;
        }

        return MakeUrlSafe(ComputeHash(bytes));
    }

    public static string ComputeUrlSafeToken(Stream bytes)
    {
        if (bytes == null)
        {
            return null;
        }

        return MakeUrlSafe(ComputeHash(bytes));
    }

    public static string ComputeHash(string toHash)
    {
        if (toHash == null)
        {
            return null;
        }

        // Encoding.Unicode is UTF-16 little-endian, so the same text hashes differently here than
        // in ComputeMd5Hex, which uses ASCII.
        return ComputeHash(Encoding.Unicode.GetBytes(toHash));
    }

    public static string ComputeHash(byte[] bytes)
    {
        if (bytes == null)
        {
            return null;
        }

        return Convert.ToBase64String(new MD5CryptoServiceProvider().ComputeHash(bytes));
    }

    public static string ComputeHash(Stream bytes)
    {
        if (bytes == null)
        {
            return null;
        }

        return Convert.ToBase64String(new MD5CryptoServiceProvider().ComputeHash(bytes));
    }

    public static string ComputeMd5Hex(string input)
    {
        using (var md5 = MD5.Create())
        {
            // ASCII encoding turns each non-ASCII character into '?', so inputs that differ only
            // in such characters give the same hash.
            var hash = md5.ComputeHash(Encoding.ASCII.GetBytes(input));
            var builder = new StringBuilder();
            for (var i = 0; i < hash.Length; i++)
            {
                builder.Append(hash[i].ToString(ResourceStringLoader.LookupString(1372570625)));
            }

            return builder.ToString();
        }
    }

    /// <summary>
    /// The input is always 16 random Guid bytes, so each call yields a fresh token from a
    /// fixed-size digest.
    /// </summary>
    public static string GenerateToken()
    {
        return ComputeUrlSafeToken(Guid.NewGuid().ToByteArray()).Replace(ResourceStringLoader.LookupString(1372570649), string.Empty).Replace(ResourceStringLoader.LookupString(1372551311), string.Empty);
    }

    /// <summary>
    /// Sorting first makes the result independent of input order. Each file adds its lower-cased
    /// path and then its contents, so renaming or editing any file changes the hash.
    /// </summary>
    public static string ComputeFilesHash(IEnumerable<string> t)
    {
        var files = t.OrderBy(e => e).ToList();
        var md5 = MD5.Create();
        var count = files.Count();
        var i = 0;
        foreach (var file in files)
        {
            var bytes = Encoding.UTF8.GetBytes(file.ToLower());
            md5.TransformBlock(bytes, 0, bytes.Length, bytes, 0);
            var bytes1 = File.ReadAllBytes(file);
            // Only the last file's contents pass through TransformFinalBlock, which completes the
            // digest so md5.Hash can be read.
            if (i == count - 1)
            {
                md5.TransformFinalBlock(bytes1, 0, bytes1.Length);
            }
            else
            {
                md5.TransformBlock(bytes1, 0, bytes1.Length, bytes1, 0);
            }

            i++;
        }

        return Convert.ToBase64String(md5.Hash);
    }
}
