/*
 * Produces random integers and doubles from one RandomNumberGenerator, created in the static
 * constructor and shared by every method. Each call fills a fresh 4- or 8-byte buffer and
 * reinterprets it through BitConverter, so signed results can be negative.
 */
using System;
using System.Security.Cryptography;

/// <summary>
/// Random numbers from a cryptographic generator
/// </summary>
internal static class SecureRandom
{
    private static readonly RandomNumberGenerator Generator;

    static SecureRandom()
    {
        Generator = RandomNumberGenerator.Create();
    }

    public static int NextInt()
    {
        var buffer = new byte[4];
        Generator.GetBytes(buffer);
        return BitConverter.ToInt32(buffer, 0);
    }

    public static uint NextUInt()
    {
        var buffer = new byte[4];
        Generator.GetBytes(buffer);
        return BitConverter.ToUInt32(buffer, 0);
    }

    public static long NextLong()
    {
        var buffer = new byte[8];
        Generator.GetBytes(buffer);
        return BitConverter.ToInt64(buffer, 0);
    }

    public static ulong NextULong()
    {
        var buffer = new byte[8];
        Generator.GetBytes(buffer);
        return BitConverter.ToUInt64(buffer, 0);
    }

    public static double NextDouble()
    {
        var buffer = new byte[8];
        Generator.GetBytes(buffer);
        // Dividing by 2048 keeps the top 53 bits, and dividing by 2^53 maps them into [0, 1).
        return BitConverter.ToUInt64(buffer, 0) / 2048UL / 9007199254740992d;
    }
}
