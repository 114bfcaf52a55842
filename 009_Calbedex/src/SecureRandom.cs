using System;
using System.Security.Cryptography;

internal static class SecureRandom
{
    private static readonly RandomNumberGenerator Generator;

    static SecureRandom()
    {
        Generator = RandomNumberGenerator.Create();
    }

    public static int NextInt32()
    {
        var bytes = new byte[4];
        Generator.GetBytes(bytes);
        return BitConverter.ToInt32(bytes, 0);
    }

    public static uint NextUInt32()
    {
        var bytes = new byte[4];
        Generator.GetBytes(bytes);
        return BitConverter.ToUInt32(bytes, 0);
    }

    public static long NextInt64()
    {
        var bytes = new byte[8];
        Generator.GetBytes(bytes);
        return BitConverter.ToInt64(bytes, 0);
    }

    public static ulong NextUInt64()
    {
        var bytes = new byte[8];
        Generator.GetBytes(bytes);
        return BitConverter.ToUInt64(bytes, 0);
    }

    public static double NextDouble()
    {
        var bytes = new byte[8];
        Generator.GetBytes(bytes);
        // The top 53 bits divided by 2^53 give a double in [0, 1) with evenly spaced values.
        return (BitConverter.ToUInt64(bytes, 0) >> 11) / (double)(1UL << 53);
    }
}
