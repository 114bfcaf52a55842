/*
 * Computes SHA-256 digests of bytes, streams or text and returns them as Base64, as identifiers or
 * as a string built per byte. The identifier methods hash through the Base64 helpers and then pass
 * the result to ToUrlSafeId. A null input returns null everywhere except ToSha256Hex.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

internal sealed class HashUtility
{
    /// <summary>
    /// Maps '+' to '-' and '/' to '_' and deletes every occurrence of a table-supplied string.
    /// </summary>
    private static string ToUrlSafeId(string base64)
    {
        return base64.Replace('+', '-').Replace('/', '_').Replace(StringTable.Get(1874185955), string.Empty);
    }

    public static string ComputeIdFromBytes(byte[] data)
    {
        if (data == null)
        {
            return null;
        }

        return ToUrlSafeId(Sha256Base64FromBytes(data));
    }

    public static string ComputeIdFromStream(Stream stream)
    {
        if (stream == null)
        {
            return null;
        }

        return ToUrlSafeId(Sha256Base64FromStream(stream));
    }

    /// <summary>
    /// Hashes from the stream's current position to its end, so a stream already read to its end
    /// hashes as empty input.
    /// </summary>
    public static string Sha256Base64FromStream(Stream stream)
    {
        if (stream == null)
        {
            return null;
        }

        SHA256CryptoServiceProvider sha = new SHA256CryptoServiceProvider();
        return Convert.ToBase64String(sha.ComputeHash(stream));
    }

    public static string Sha256Base64FromBytes(byte[] data)
    {
        if (data == null)
        {
            return null;
        }

        SHA256CryptoServiceProvider sha = new SHA256CryptoServiceProvider();
        return Convert.ToBase64String(sha.ComputeHash(data));
    }

    public static string Sha256Base64FromText(string text)
    {
        if (text == null)
        {
            return null;
        }

        return Sha256Base64FromBytes(Encoding.UTF8.GetBytes(text));
    }

    /// <summary>
    /// Encodes the text as ASCII, unlike the UTF-8 of Sha256Base64FromText, so non-ASCII characters
    /// become '?'. Null text is not checked, and GetBytes throws on it.
    /// </summary>
    public static string ToSha256Hex(string text)
    {
        using (SHA256 sha = SHA256.Create())
        {
            byte[] hash = sha.ComputeHash(Encoding.ASCII.GetBytes(text));
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                // Each hash byte is formatted with a table-supplied format string and appended in
                // order.
                builder.Append(hash[i].ToString(StringTable.Get(1874080290)));
            }

            return builder.ToString();
        }
    }
}
