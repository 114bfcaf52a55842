/*
 * Converts a Guid to and from a 22-character text, using base 64 over the characters of Alphabet.
 * Encode splits the 128 bits into an 8-bit value and five 24-bit values and writes them as one
 * 2-character chunk followed by five 4-character chunks. Parse reads chunks of the same widths and
 * rebuilds the Guid fields from them.
 */
using System;
using System.Text;

internal static class ShortGuid
{
	/// <summary>
	/// A character's position is its digit value. Only the first 64 positions are searched.
	/// </summary>
	private static string Alphabet = StringTable.qlt(-1170376951);

	public static Guid Parse(string base64)
	{
		uint[] array = new uint[6];
		if (base64 == null)
		{
			return Guid.Empty;
		}
		// Text containing this marker is passed unchanged to the Guid constructor instead of being
		// decoded.
		if (base64.Contains(StringTable.qlt(-1170406855)))
		{
			return new Guid(base64);
		}
		base64 = base64.Trim('\'');
		if (base64.Length != 22)
		{
			throw new ArgumentException(StringTable.qlt(-1170376894) + base64);
		}
		int num = 0;
		int num2 = 2;
		// The chunks start at 0, 2, 6, 10, 14 and 18, which adds up to the required 22 characters.
		for (int i = 0; i < 6; i++)
		{
			string base2 = base64.Substring(num, num2);
			num += num2;
			num2 = 4;
			array[i] = DecodeChunk(base2);
		}
		// 16777216 is 2^24. The first chunk holds the top 8 bits of the first field and the second
		// chunk holds the low 24 bits.
		uint num3 = array[0] * 16777216 + array[1];
		ushort c = (ushort)(array[2] / 256);
		// The low byte of chunk 2 and the top byte of chunk 3 together make the third field.
		ushort num4 = (ushort)(array[2] % 256 * 256 + array[3] / 65536);
		byte a = (byte)(array[3] / 256 % 256);
		byte a2 = (byte)(array[3] % 256);
		byte c2 = (byte)(array[4] / 65536);
		byte b = (byte)(array[4] / 256 % 256);
		byte b2 = (byte)(array[4] % 256);
		byte c3 = (byte)(array[5] / 65536);
		byte b3 = (byte)(array[5] / 256 % 256);
		byte c4 = (byte)(array[5] % 256);
		return new Guid(num3, c, num4, a, a2, c2, b, b2, c3, b3, c4);
	}

	public static string Encode(Guid guid)
	{
		uint[] o = new uint[6];
		byte[] array = guid.ToByteArray();
		// On a little-endian machine these reads give back the field values that ToByteArray
		// stored.
		uint num = BitConverter.ToUInt32(array, 0);
		ushort num2 = BitConverter.ToUInt16(array, 4);
		ushort num3 = BitConverter.ToUInt16(array, 6);
		o[0] = num / 16777216;
		o[1] = num % 16777216;
		o[2] = num2 * 256u + (uint)(num3 / 256);
		o[3] = (uint)(num3 % 256 * 65536) + (uint)(array[8] * 256) + array[9];
		o[4] = (uint)(array[10] * 65536) + (uint)(array[11] * 256) + array[12];
		o[5] = (uint)(array[13] * 65536) + (uint)(array[14] * 256) + array[15];
		StringBuilder stringBuilder = new StringBuilder();
		int num6 = 2;
		for (int i = 0; i < 6; i++)
		{
			string value = EncodeChunk(o[i], num6);
			stringBuilder.Append(value);
			num6 = 4;
		}
		return stringBuilder.ToString();
	}

	private static string EncodeChunk(uint val, int numChars)
	{
		char[] value = new char[numChars];
		uint num = val;
		for (int num2 = 0; num2 < numChars; num2++)
		{
			// Digits are filled from the end, so the most significant digit comes first.
			value[numChars - num2 - 1] = Alphabet[(int)(num % 64)];
			num /= 64;
		}
		// A remainder means the value did not fit: 2 characters hold less than 4096, and 4
		// characters hold less than 16777216.
		if (num != 0)
		{
			throw new ArgumentException(StringTable.qlt(-1170376799));
		}
		return new string(value);
	}

	private static uint DecodeChunk(string str)
	{
		int length = str.Length;
		if (length > 4)
		{
			throw new ArgumentException(StringTable.qlt(-1170376825));
		}
		uint num = 0u;
		for (int i = 0; i < length; i++)
		{
			int num2 = -1;
			for (int j = 0; j < 64; j++)
			{
				if (Alphabet[j] == str[i])
				{
					num2 = j;
					break;
				}
			}
			if (num2 == -1)
			{
				throw new ArgumentException(StringTable.qlt(-1170376825));
			}
			// Positions 1 then 2 give 1 * 64 + 2 = 66.
			num = (uint)((int)(num * 64) + num2);
		}
		return num;
	}
}
