using System;
using System.Security.Cryptography;
using System.Text;

internal sealed class HashUtil
{
    /// <summary>
    /// One MD5 instance is shared by every call, since the field is static.
    /// </summary>
    static MD5 Md5Hasher = MD5.Create();
    /// <summary>
    /// Compute the md5 hash of the bytes combined with the name and return it in base64 without padding.
    /// </summary>
    /// <param name="name">The file name</param>
    /// <param name="bytes">The byte array for a file.</param>
    public static string ComputeSaltedHash(string name, byte[]? bytes)
    {
        // With no bytes the name comes back unchanged and unhashed.
        if (bytes == null)
            return name;

        byte[] nameBytes = Encoding.UTF8.GetBytes(name);

        /// Combine the two arrays
        byte[] combinedBytes = new byte[bytes.Length + nameBytes.Length];
        bytes.CopyTo(combinedBytes, 0);
        nameBytes.CopyTo(combinedBytes, bytes.Length);

        /// Compute the md5 hash
        byte[] md5Bytes;
        lock (Md5Hasher)
            md5Bytes = Md5Hasher.ComputeHash(combinedBytes);
        // MD5 gives 16 bytes, which is 24 Base64 characters ending in "=="; trimming leaves 22.
        return Convert.ToBase64String(md5Bytes).TrimEnd('=');
    }

    public static string AppendSaltIfNeeded(string name, string content, byte[]? bytes)
    {
        // With no bytes, the UTF-8 bytes of content are hashed instead.
        if (bytes == null)
            bytes = Encoding.UTF8.GetBytes(content);

        // A name without the looked-up marker is returned as is, and only a name with it is
        // replaced by the hash.
        if (!name.Contains(StringTable.Get(1859484700)))
            return name;

        return ComputeSaltedHash(name, bytes);
    }

    public static string ToHexString(byte[] bytes)
    {
        StringBuilder bytesString = new StringBuilder();
        for (int i = 0; i < bytes.Length; i++)
        {
            // Each byte is formatted with the looked-up format string and appended in order.
            bytesString.Append(bytes[i].ToString(StringTable.Get(1859484692)));
        }

        return bytesString.ToString();
    }
}
