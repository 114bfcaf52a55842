/*
 * Produces salted MD5 digests of text as unpadded Base64 and formats bytes as text one byte at a
 * time. HashIfNeeded hashes only text that contains a resolved marker. The digest input is the
 * salt bytes followed by the UTF-8 text bytes.
 */
using System;
using System.Security.Cryptography;
using System.Text;

internal sealed class HashHelper
{
    public static string HashWithSalt(string text, byte[] salt)
    {
        string result;
        // A null salt skips hashing and returns the text unchanged.
        if (salt == null)
        {
            result = text;
        }
        else
        {
            byte[] textBytes = Encoding.UTF8.GetBytes(text);
            byte[] combined = new byte[salt.Length + textBytes.Length];
            salt.CopyTo(combined, 0);
            textBytes.CopyTo(combined, salt.Length);
            // The MD5 instance is shared and static, so concurrent calls take turns on it.
            byte[] hash;
            lock (HashHelper.md5)
                hash = HashHelper.md5.ComputeHash(combined);
            // MD5 gives 16 bytes, which Base64 writes as 24 characters ending in "=="; trimming
            // leaves 22.
            result = Convert.ToBase64String(hash).TrimEnd(new char[]
            {
                '='
            });
        }
        return result;
    }

    public static string HashIfNeeded(string text, string saltText, byte[] salt)
    {
        // A supplied salt takes precedence, and saltText is encoded only when salt is null.
        if (salt == null)
        {
            salt = Encoding.UTF8.GetBytes(saltText);
        }
        string result;
        if (!text.Contains(StringResolver.Resolve(539580607)))
        {
            result = text;
        }
        else
        {
            result = HashHelper.HashWithSalt(text, salt);
        }
        return result;
    }

    public static string ToHexString(byte[] bytes)
    {
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < bytes.Length; i++)
        {
            // Each byte is formatted with the same resolved format string and appended in order.
            stringBuilder.Append(bytes[i].ToString(StringResolver.Resolve(539580599)));
        }
        return stringBuilder.ToString();
    }

    private static MD5 md5 = MD5.Create();
}
