/*
 * Encrypts and decrypts strings with symmetric transforms held in fields, turning UTF-8 text into
 * cipher bytes and those bytes into a decimal text form and back. Encrypt runs EncryptToBytes and
 * then BytesToString; Decrypt runs ParseBytes and then DecryptFromBytes. ParseBytes expects every
 * byte as a three-character group. The static helpers each create a fresh Rijndael key or IV.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public sealed class StringEncryptor
{
    private byte[] key;
    private byte[] iv;
    private ICryptoTransform encryptor;
    private ICryptoTransform decryptor;
    private UTF8Encoding encoding;

    /// <summary>
    /// Each call uses a new RijndaelManaged instance, so keys and IVs from separate calls are
    /// independent.
    /// </summary>
    public static byte[] GenerateKey()
    {
        RijndaelManaged rijndael = new RijndaelManaged();
        rijndael.GenerateKey();
        return rijndael.Key;
    }

    public static byte[] GenerateIV()
    {
        RijndaelManaged rijndael = new RijndaelManaged();
        rijndael.GenerateIV();
        return rijndael.IV;
    }

    public string Encrypt(string text)
    {
        return BytesToString(EncryptToBytes(text));
    }

    public byte[] EncryptToBytes(string text)
    {
        byte[] bytes = encoding.GetBytes(text);
        using (MemoryStream memoryStream = new MemoryStream())
        {
            CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
            cryptoStream.Write(bytes, 0, bytes.Length);
            // FlushFinalBlock pads and writes the last block; the memory stream is then rewound so
            // that the whole ciphertext can be copied out.
            cryptoStream.FlushFinalBlock();
            memoryStream.Position = 0L;
            byte[] result = new byte[memoryStream.Length];
            memoryStream.Read(result, 0, result.Length);
            cryptoStream.Close();
            memoryStream.Close();
            return result;
        }
    }

    public string Decrypt(string text)
    {
        return DecryptFromBytes(ParseBytes(text));
    }

    public string DecryptFromBytes(byte[] data)
    {
        using (MemoryStream memoryStream = new MemoryStream())
        using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Write))
        {
            cryptoStream.Write(data, 0, data.Length);
            // During decryption FlushFinalBlock checks and strips the padding, so damaged or
            // wrongly keyed data may throw CryptographicException here.
            cryptoStream.FlushFinalBlock();
            memoryStream.Position = 0L;
            byte[] result = new byte[memoryStream.Length];
            memoryStream.Read(result, 0, result.Length);
            memoryStream.Close();
            return encoding.GetString(result);
        }
    }

    public byte[] ParseBytes(string text)
    {
        // Empty input throws instead of giving an empty array.
        if (text.Length == 0)
        {
            throw new Exception(StringResolver.Resolve(539545542));
        }
        // Each three characters make one byte, for example "007255" gives {7, 255}. A group above
        // 255 throws OverflowException. A length not divisible by three ends in
        // ArgumentOutOfRangeException from Substring.
        byte[] result = new byte[text.Length / 3];
        int position = 0;
        int index = 0;
        do
        {
            byte value = byte.Parse(text.Substring(position, 3));
            result[index++] = value;
            position += 3;
        }
        while (position < text.Length);
        return result;
    }

    public string BytesToString(byte[] data)
    {
        string result = string.Empty;
        for (int i = 0; i <= data.GetUpperBound(0); i++)
        {
            byte value = data[i];
            // Values below 10 and values below 100 get different resolved prefixes; values of 100
            // and above are written as they are.
            if (value < 10)
            {
                result = result + StringResolver.Resolve(539536096) + value.ToString();
            }
            else if (value < 100)
            {
                result = result + StringResolver.Resolve(539619734) + value.ToString();
            }
            else
            {
                result += value.ToString();
            }
        }
        return result;
    }
}
