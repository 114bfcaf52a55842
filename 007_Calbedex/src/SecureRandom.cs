/// <summary>
/// Draws random values from one RandomNumberGenerator shared by all methods and created in the
/// static constructor. Each call fills a fresh 4- or 8-byte buffer and reads it with BitConverter
/// in machine byte order. NextDouble drops 11 bits by integer division by 2048 and then divides by
/// 2^53, giving a value in [0, 1).
/// </summary>
internal static class SecureRandom
{
private static readonly System.Security.Cryptography.RandomNumberGenerator rng;
static SecureRandom()
{
rng = System.Security.Cryptography.RandomNumberGenerator.Create();
}
public static int NextInt()
{
byte[] buffer = new byte[4];
rng.GetBytes(buffer);
int value = System.BitConverter.ToInt32(buffer, 0);
return value;
}
public static uint NextUInt()
{
byte[] buffer = new byte[4];
rng.GetBytes(buffer);
uint value = System.BitConverter.ToUInt32(buffer, 0);
return value;
}
public static long NextLong()
{
byte[] buffer = new byte[8];
rng.GetBytes(buffer);
long value = System.BitConverter.ToInt64(buffer, 0);
return value;
}
public static ulong NextULong()
{
byte[] buffer = new byte[8];
rng.GetBytes(buffer);
ulong value = System.BitConverter.ToUInt64(buffer, 0);
return value;
}
public static double NextDouble()
{
byte[] buffer = new byte[8];
rng.GetBytes(buffer);
double value = System.BitConverter.ToUInt64(buffer, 0) / 2048ul / 9.007199254740992E+15;
return value;
}
}
