/*
 * Converts between System.Guid and a 22-character text form written in a 64-symbol alphabet, in
 * both directions. Both directions split the 128 bits into six integers: an 8-bit leading chunk
 * written as 2 symbols, then five 24-bit chunks of 4 symbols each (2 + 5×4 = 22). ParseShortGuid
 * decodes each chunk with DecodeChunk and rebuilds the Guid fields from them. ToShortGuid reads
 * the Guid's bytes, regroups them into the same six integers and writes each with EncodeChunk.
 * Parsing also accepts hyphenated Guid text.
 */
using System;
using System.Text;
using Autodesk.Revit.DB;

/// <summary>
/// This class is for converting Guids to IfcGuids and back again.  Note that it calls the
/// System.Guid constructor to convert to a Guid; but the conversion back is done explicitly
/// according to the IfcGuid convention.  Also note that this code currently ignores checksums.
/// </summary>
static class ShortGuid
{
    /// <summary>
    /// A symbol's index in this string is its digit value, so encoding and decoding both depend on
    /// this exact order.
    /// </summary>
    static string Base64Chars = "0123456789" +
     "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghi" +
     "jklmnopqrstuvwxyz_$";

    public static Guid ParseShortGuid(string ID)
    {
        uint[] num = new uint[6];

        if (ID == null)
        {
            return Guid.Empty;
        }

        // Any input containing a hyphen goes straight to the Guid constructor as standard Guid
        // text, and the 22-symbol decoding is skipped.
        if (ID.Contains("-"))
        {
            return new Guid(ID);
        }

        // Surrounding single quotes are removed before the length check, so a quoted 24-character
        // input is accepted.
        ID = ID.Trim('\'');
        if (ID.Length != 22)
        {
            throw new System.ArgumentException("Invalid input IfcGUID " + ID);
        }

        int pos = 0;
        // The first chunk is 2 symbols and every later chunk is 4, so the loop reads exactly 22
        // characters.
        int len = 2;

        for (int i = 0; i < 6; i++)
        {
            String num2 = ID.Substring(pos, len);
            pos += len; len = 4;
            num[i] = DecodeChunk(num2);
        }

        // Multiplying by 16777216 (2^24) places num[0] above the 24 bits of num[1]; for example
        // num[0]=1 and num[1]=2 give 0x01000002.
        uint num0 = num[0] * 16777216 + num[1];
        // num[2] holds the 16-bit second field followed by the high byte of the third field; for
        // example 0x123456 gives num1=0x1234 and puts 0x56 in the high byte of num2_.
        ushort num1 = (ushort)(num[2] / 256);
        ushort num2_ = (ushort)((num[2] % 256) * 256 + num[3] / 65536);
        byte num3 = (byte)((num[3] / 256) % 256);
        byte num4 = (byte)(num[3] % 256);
        // num[4] and num[5] each carry three of the last six bytes, taken from the most
        // significant byte down.
        byte num5 = (byte)(num[4] / 65536);
        byte num6 = (byte)((num[4] / 256) % 256);
        byte num7 = (byte)(num[4] % 256);
        byte num8 = (byte)(num[5] / 65536);
        byte num9 = (byte)((num[5] / 256) % 256);
        byte num10 = (byte)(num[5] % 256);

        return new Guid(num0, num1, num2_, num3, num4, num5, num6, num7, num8, num9, num10);
    }

    public static string ToShortGuid(Guid aGuid)
    {
        byte[] aBytes = aGuid.ToByteArray();

        // BitConverter reads in machine byte order; on little-endian machines this recovers the
        // Guid's first three fields, which matches the field-based Guid constructor used in
        // ParseShortGuid.
        UInt32 dw0 = BitConverter.ToUInt32(aBytes, 0);
        UInt16 w4 = BitConverter.ToUInt16(aBytes, 4);
        UInt16 w6 = BitConverter.ToUInt16(aBytes, 6);
        byte b8 = aBytes[8]; byte b9 = aBytes[9]; byte b10 = aBytes[10];
        byte b11 = aBytes[11]; byte b12 = aBytes[12]; byte b13 = aBytes[13];
        byte b14 = aBytes[14]; byte b15 = aBytes[15];

        // Splits the first field into its top 8 bits (the 2-symbol chunk) and its low 24 bits.
        uint dh = dw0 / 16777216;
        uint dl = dw0 % 16777216;
        // wh joins w4 with the high byte of w6, and wl joins the low byte of w6 with b8 and b9, so
        // each chunk holds 24 bits.
        uint wh = (uint)w4 * 256 + (uint)(w6 / 256);
        uint wl = (uint)(w6 % 256) * 65536 + (uint)b8 * 256 + (uint)b9;
        uint bh = (uint)b10 * 65536 + (uint)b11 * 256 + (uint)b12;
        uint bl = (uint)b13 * 65536 + (uint)b14 * 256 + (uint)b15;
        uint[] c = { dh, dl, wh, wl, bh, bl };

        StringBuilder sb = new StringBuilder();

        int len = 2;
        for (int i = 0; i < 6; i++)
        {
            sb.Append(EncodeChunk(c[i], len));
            len = 4;
        }

        return sb.ToString();
    }

    /// <summary>
    /// Writes base-64 digits from the right and pads with the zero symbol; a value that does not
    /// fit in len digits throws, for example 4096 with len 2.
    /// </summary>
    static string EncodeChunk(uint num, int len)
    {
        char[] ch64 = new char[len];

        uint value = num;
        for (int pos = 0; pos < len; pos++)
        {
            ch64[len - pos - 1] = Base64Chars[(int)(value % 64)];
            value /= 64;
        }

        if (value != 0)
        {
            throw new System.ArgumentException("Integer too large");
        }

        return new string(ch64);
    }

    /// <summary>
    /// Builds the value as value*64 + digit for each symbol in turn, and throws on any symbol not
    /// found among the first 64. The four-symbol limit keeps the result at most 16777215, which
    /// fits in uint.
    /// </summary>
    static uint DecodeChunk(string ch64str)
    {
        int len = ch64str.Length;
        if (len > 4)
        {
            throw new System.ArgumentException("String too large");
        }

        uint value = 0;
        for (int pos = 0; pos < len; pos++)
        {
            int n64 = -1;
            for (int i = 0; i < 64; i++)
            {
                if (Base64Chars[i] == ch64str[pos])
                {
                    n64 = i;
                    break;
                }
            }

            if (n64 == -1)
            {
                throw new System.ArgumentException("Invalid character");
            }

            value = (value * 64) + (uint)n64;
        }

        return value;
    }
}
