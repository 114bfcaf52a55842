/*
 * Builds short string keys by hashing a qualifier joined with name bytes. The salted form runs a
 * shared MD5 instance and the plain form hands the bytes to TokenHashing. Both strip the Base64
 * padding.
 */
using System;
using System.Security.Cryptography;
using System.Text;

internal static class HashUtilities
{
    /// <summary>
    /// One MD5 instance is shared by all callers, so every use locks on it, because HashAlgorithm
    /// instances are not thread-safe.
    /// </summary>
    static MD5 _hashAlg = MD5.Create();

    public static string ComputeSaltedHash(string qualifier, byte[] nameBytes)
    {
        // With no name bytes, the qualifier comes back unhashed.
        if (nameBytes == null) return qualifier;

        var bytes = Encoding.UTF8.GetBytes(qualifier);
        var b = new byte[nameBytes.Length + bytes.Length];
        // The salt bytes go first and the qualifier's UTF-8 bytes follow them.
        nameBytes.CopyTo(b, 0);
        bytes.CopyTo(b, nameBytes.Length);

        byte[] hash;
        lock (_hashAlg)
            hash = _hashAlg.ComputeHash(b);
        return Convert.ToBase64String(hash).TrimEnd('=');
    }

    public static string ComputeHash(string qualifier, string nameString)
    {
        var q = Encoding.UTF8.GetBytes(qualifier);
        var n = Encoding.UTF8.GetBytes(nameString);
        var b = new byte[q.Length + n.Length];
        q.CopyTo(b, 0);
        n.CopyTo(b, q.Length);

        return TokenHashing.ComputeHash(b).TrimEnd('=');
    }

    public static string ComputeHashIfNeeded(string name, string qualifier, byte[] nameBytes)
    {
        if (nameBytes == null) nameBytes = Encoding.UTF8.GetBytes(qualifier);
        // A name without the looked-up marker passes through unchanged. Only a name containing it
        // is hashed, using the qualifier's UTF-8 bytes as salt when no bytes are given.
        return !name.Contains(ResourceStringLoader.LookupString(1372570649))
            ? name
            : ComputeSaltedHash(name, nameBytes);
    }

    public static string ToHexString(byte[] ba)
    {
        var hex = new StringBuilder();
        foreach (var b in ba)
        {
            hex.Append(b.ToString(ResourceStringLoader.LookupString(1372570625)));
        }

        return hex.ToString();
    }
}
