/*
 * Converts between a Guid and a 22-character text form that writes its 128 bits as base-64 digits
 * from a 64-character alphabet. The Guid is split into six groups: a 2-digit group holding the top
 * byte of its first field, then five 4-digit groups of 24 bits each, so 2 + 5×4 = 22.
 * FormatShortGuid packs the groups and encodes them, and ParseShortGuid decodes and unpacks them
 * in the same order; both rely on Encode and Decode.
 */
using System;
using System.Text;

internal static class ShortGuidCodec
{
	private static string alphabet = ResourceStringLoader.LookupString(1372571624);

	public static Guid ParseShortGuid(string value)
	{
		string text = value;
		uint[] array = new uint[6];
		if (text == null)
		{
			return Guid.Empty;
		}

		// Text that contains this marker is taken as the standard Guid form and parsed directly.
		if (text.Contains(ResourceStringLoader.LookupString(1372570649)))
		{
			return new Guid(text);
		}

		text = text.Trim('\'');
		if (text.Length != 22)
		{
			throw new ArgumentException(ResourceStringLoader.LookupString(1372571537) + text);
		}

		int startIndex = 0;
		int num = 2;
		int num2;
		// The first slice is 2 characters and each later slice is 4, so the slices start at
		// offsets 0, 2, 6, 10, 14 and 18.
		for (num2 = 0; num2 < 6; num2++)
		{
			string s = text.Substring(startIndex, num);
			startIndex += num;
			num = 4;
			array[num2] = Decode(s);
		}

		// Rebuilds the first field from its top byte and low 24 bits; for example, 0x12 and
		// 0x345678 give 0x12345678.
		uint num3 = array[0] * 16777216 + array[1];
		ushort num4 = (ushort)(array[2] / 256);
		ushort num5 = (ushort)(array[2] % 256 * 256 + array[3] / 65536);
		byte b = (byte)(array[3] / 256 % 256);
		byte b2 = (byte)(array[3] % 256);
		byte b3 = (byte)(array[4] / 65536);
		byte b4 = (byte)(array[4] / 256 % 256);
		byte b5 = (byte)(array[4] % 256);
		byte b6 = (byte)(array[5] / 65536);
		byte b7 = (byte)(array[5] / 256 % 256);
		byte b8 = (byte)(array[5] % 256);
		return new Guid(num3, num4, num5, b, b2, b3, b4, b5, b6, b7, b8);
	}

	public static string FormatShortGuid(Guid guid)
	{
		uint[] array = new uint[6];
		byte[] byteString = guid.ToByteArray();
		uint num = BitConverter.ToUInt32(byteString, 0);
		ushort num2 = BitConverter.ToUInt16(byteString, 4);
		ushort num3 = BitConverter.ToUInt16(byteString, 6);
		// For example, a first field of 0x12345678 splits into 0x12 and 0x345678.
		array[0] = num / 16777216;
		array[1] = num % 16777216;
		array[2] = num2 * 256u + (uint)(num3 / 256);
		array[3] = (uint)((num3 % 256) * 65536) + byteString[8] * 256u + byteString[9];
		array[4] = (uint)(byteString[10] * 65536) + (uint)(byteString[11] * 256) + byteString[12];
		array[5] = (uint)(byteString[13] * 65536) + (uint)(byteString[14] * 256) + byteString[15];
		StringBuilder stringBuilder = new StringBuilder();
		int num4 = 2;
		for (int i = 0; i < 6; i++)
		{
			stringBuilder.Append(Encode(array[i], num4));
			num4 = 4;
		}

		return stringBuilder.ToString();
	}

	private static string Encode(uint value, int length)
	{
		char[] array = new char[length];
		uint num = value;
		for (int i = 0; i < length; i++)
		{
			// Digits fill from the right, so the most significant digit comes first. Any value
			// left over means the number needed more than the given count of digits.
			array[length - i - 1] = alphabet[(int)(num % 64)];
			num /= 64;
		}

		if (num != 0)
		{
			throw new ArgumentException(ResourceStringLoader.LookupString(1372571504));
		}

		return new string(array);
	}

	private static uint Decode(string value)
	{
		int length = value.Length;
		// Four digits hold at most 64^4 − 1, which is below 2^24, so the accumulator cannot
		// overflow.
		if (length > 4)
		{
			throw new ArgumentException(ResourceStringLoader.LookupString(1372571502));
		}

		uint num = 0u;
		for (int i = 0; i < length; i++)
		{
			int num2 = -1;
			// Searches the alphabet one character at a time; a character that isn't in it throws.
			for (int j = 0; j < 64; j++)
			{
				if (alphabet[j] == value[i])
				{
					num2 = j;
					break;
				}
			}

			if (num2 == -1)
			{
				throw new ArgumentException(ResourceStringLoader.LookupString(1372571502));
			}

			num = (uint)((ulong)(num * 64) + (ulong)num2);
		}

		return num;
	}
}
