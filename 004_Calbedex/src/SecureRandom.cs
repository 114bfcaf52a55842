/*
 * Draws random integers and doubles from one shared cryptographic generator. Each method fills a
 * fresh byte buffer of the needed width and reinterprets those bytes with BitConverter, so signed
 * results can be negative.
 */
using System;
using System.Security.Cryptography;

internal static class SecureRandom
{
    private static readonly RandomNumberGenerator Rng = RandomNumberGenerator.Create();

    public static int NextInt()
    {
        var buffer = new byte[4];
        Rng.GetBytes(buffer);
        var value = BitConverter.ToInt32(buffer, 0);
        return value;
    }

    public static uint NextUInt()
    {
        var buf = new byte[4];
        Rng.GetBytes(buf);
        var value = BitConverter.ToUInt32(buf, 0);
        return value;
    }

    public static long NextLong()
    {
        var buf = new byte[8];
        Rng.GetBytes(buf);
        var value = BitConverter.ToInt64(buf, 0);
        return value;
    }

    public static ulong NextULong()
    {
        var buf = new byte[8];
        Rng.GetBytes(buf);
        var value = BitConverter.ToUInt64(buf, 0);
        return value;
    }

    public static double NextDouble()
    {
        var buf = new byte[8];
        Rng.GetBytes(buf);
        // Shifting right by 11 keeps the top 53 random bits, which a double holds exactly.
        // Dividing by 2^53 gives a value in [0, 1): all zeros yields 0, and the maximum 2^53 - 1
        // yields just below 1.
        var value = (BitConverter.ToUInt64(buf, 0) >> 11) / (double)(1UL << 53);
        return value;
    }
}
