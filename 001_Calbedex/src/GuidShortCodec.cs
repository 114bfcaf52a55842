/*
 * Converts a Guid to and from a 22-character text form and back. The 128 bits are split into one
 * 8-bit chunk and five 24-bit chunks, and each chunk is written as 6-bit digits from the resolved
 * alphabet: 2 characters first, then 4 for each of the rest. The encode and decode paths must
 * split the bits the same way.
 */
using System;
using System.Text;

internal static class GuidShortCodec
{
    private static string alphabet = StringResolver.Resolve(539580558);

    public static Guid ParseShortGuid(string value)
    {
        uint[] parts = new uint[6];
        if (value == null)
        {
            return Guid.Empty;
        }
        // Text that contains the resolved marker is handed straight to the standard Guid parser.
        if (value.Contains(StringResolver.Resolve(539580607)))
        {
            return new Guid(value);
        }
        // Surrounding single quotes are removed before the length check, so exactly 22 characters
        // must remain.
        value = value.Trim('\'');
        if (value.Length != 22)
        {
            throw new ArgumentException(StringResolver.Resolve(539580615) + value);
        }
        int offset = 0;
        int length = 2;
        for (int i = 0; i < 6; i++)
        {
            string chunk = value.Substring(offset, length);
            offset += length;
            length = 4;
            parts[i] = DecodeChunk(chunk);
        }
        // This undoes the encoder's split of the first field. For example, parts 0x12 and 0x345678
        // rebuild 0x12345678.
        uint data1 = parts[0] * 16777216u + parts[1];
        ushort data2 = (ushort)(parts[2] / 256u);
        // data3 is rebuilt from the low byte of parts[2] and the top byte of parts[3]. Each byte
        // cast keeps only the low 8 bits of its shifted chunk.
        ushort data3 = (ushort)((parts[2] & 255u) * 256u + parts[3] / 65536u);
        byte b8 = (byte)(parts[3] / 256u);
        byte b9 = (byte)parts[3];
        byte b10 = (byte)(parts[4] / 65536u);
        byte b11 = (byte)(parts[4] / 256u);
        byte b12 = (byte)parts[4];
        byte b13 = (byte)(parts[5] / 65536u);
        byte b14 = (byte)(parts[5] / 256u);
        byte b15 = (byte)parts[5];
        return new Guid(data1, data2, data3, b8, b9, b10, b11, b12, b13, b14, b15);
    }

    public static string ToShortGuid(Guid guid)
    {
        uint[] parts = new uint[6];
        byte[] bytes = guid.ToByteArray();
        uint data1 = BitConverter.ToUInt32(bytes, 0);
        ushort data2 = BitConverter.ToUInt16(bytes, 4);
        ushort data3 = BitConverter.ToUInt16(bytes, 6);
        // The top byte of data1 goes into the 2-character chunk and its low 24 bits into the next
        // chunk. For example, 0x12345678 gives 0x12 and 0x345678.
        parts[0] = data1 / 16777216u;
        parts[1] = data1 & 16777215u;
        // data2 is followed by the high byte of data3, and the low byte of data3 leads parts[3],
        // so every 24-bit chunk packs three bytes.
        parts[2] = data2 * 256u + (uint)(data3 / 256);
        parts[3] = (uint)(data3 % 256 * 65536) + bytes[8] * 256u + bytes[9];
        parts[4] = bytes[10] * 65536u + bytes[11] * 256u + bytes[12];
        parts[5] = bytes[13] * 65536u + bytes[14] * 256u + bytes[15];
        StringBuilder builder = new StringBuilder();
        int length = 2;
        for (int i = 0; i < 6; i++)
        {
            builder.Append(EncodeChunk(parts[i], length));
            length = 4;
        }
        return builder.ToString();
    }

    private static string EncodeChunk(uint value, int length)
    {
        char[] chars = new char[length];
        uint remaining = value;
        for (int i = 0; i < length; i++)
        {
            // Digits are filled right to left, least significant 6 bits first. For example, 5 with
            // length 2 gives alphabet[0] then alphabet[5].
            chars[length - i - 1] = alphabet[(int)remaining & 63];
            remaining /= 64u;
        }
        // Any bits left over mean the value did not fit in the given number of characters.
        if (remaining != 0u)
        {
            throw new ArgumentException(StringResolver.Resolve(539580454));
        }
        return new string(chars);
    }

    private static uint DecodeChunk(string chunk)
    {
        int length = chunk.Length;
        if (length > 4)
        {
            throw new ArgumentException(StringResolver.Resolve(539580428));
        }
        uint result = 0u;
        for (int i = 0; i < length; i++)
        {
            int index = -1;
            // Each character is found by a linear search of the 64-character alphabet, and a
            // character not in it throws.
            for (int j = 0; j < 64; j++)
            {
                if (alphabet[j] == chunk[i])
                {
                    index = j;
                    break;
                }
            }
            if (index == -1)
            {
                throw new ArgumentException(StringResolver.Resolve(539580428));
            }
            result = (uint)(result * 64u + index);
        }
        return result;
    }
}
