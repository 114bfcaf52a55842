/*
 * Writes integer arrays into in-memory binary sections and records in XML attributes where each
 * array starts, its item count and a type name. Callers build a SectionCollection, call WriteArray
 * for each array (it goes through AllocateSection and WriteDataHeader), then call WriteSamples.
 * That method emits one element per section and re-encodes each buffer in place by type, splitting
 * multi-byte values into planes and replacing values with differences from their predecessor. The
 * attribute readers at the end fall back to empty, 0 or false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Globalization;
using System.Runtime.InteropServices;

internal sealed class XmlDataWriter
{
    /// <summary>
    /// User overrides are off, so the format methods below give the same text whatever the
    /// machine's culture.
    /// </summary>
    public static NumberFormatInfo InvariantFormat = new CultureInfo(StringTable.qlt(-1170376767), false).NumberFormat;

    /// <summary>
    /// A section created without a kind has Default, which WriteSamples leaves unencoded.
    /// </summary>
    public enum StreamKind
    {
        Default = 0,
        Bytes = 1,
        Shorts = 2,
        Ints = 3,
        Floats = 4,
        Doubles = 5,
        ShortTriples = 7,
        ShortQuads = 8
    }

    public sealed class SectionCollection : IDisposable
    {
        public List<Section> Sections = new List<Section>();

        public SectionCollection(List<StreamKind> kinds)
        {
            foreach (StreamKind kind in kinds)
            {
                Sections.Add(new Section
                {
                    DataType = kind,
                    Writer = new BinaryWriter(new MemoryStream())
                });
            }
        }

        /// <summary>
        /// split gives Shorts, Ints and ShortQuads at indices 0, 1 and 2; otherwise it gives one
        /// Default section that every kind falls back to.
        /// </summary>
        public SectionCollection(bool split)
        {
            if (split)
            {
                Sections.Add(new Section
                {
                    DataType = StreamKind.Shorts,
                    Writer = new BinaryWriter(new MemoryStream())
                });
                Sections.Add(new Section
                {
                    DataType = StreamKind.Ints,
                    Writer = new BinaryWriter(new MemoryStream())
                });
                Sections.Add(new Section
                {
                    DataType = StreamKind.ShortQuads,
                    Writer = new BinaryWriter(new MemoryStream())
                });
                return;
            }
            Sections.Add(new Section
            {
                Writer = new BinaryWriter(new MemoryStream())
            });
        }

        public Section GetSection(int index)
        {
            return Sections[index];
        }

        public void Dispose()
        {
            foreach (Section item in Sections)
            {
                item.Release();
            }
            Sections.Clear();
        }

        /// <summary>
        /// Searches from the end, so the newest section of a kind wins, which is the overflow
        /// section appended by AllocateSection. It falls back to the last Default section, then to
        /// the last section of any kind. With the split layout, Floats finds neither and returns 2.
        /// An empty list yields -1.
        /// </summary>
        public int FindSectionIndex(StreamKind kind)
        {
            for (int i = Sections.Count - 1; i >= 0; i--)
            {
                if (Sections[i].DataType == kind)
                {
                    return i;
                }
            }
            for (int i = Sections.Count - 1; i >= 0; i--)
            {
                if (Sections[i].DataType == StreamKind.Default)
                {
                    return i;
                }
            }
            return Sections.Count - 1;
        }

        /// <summary>
        /// Keeps sections under 700,000,000 bytes by appending a section with the found section's
        /// DataType and returning its index; e.g. a section at 699,999,990 bytes asked for 20 more
        /// gets a new one. That DataType may be a fallback's rather than kind.
        /// </summary>
        public int AllocateSection(int size, StreamKind kind)
        {
            int index = FindSectionIndex(kind);
            if (Sections[index].GetLength() + size > 700000000)
            {
                Sections.Add(new Section
                {
                    Writer = new BinaryWriter(new MemoryStream()),
                    DataType = Sections[index].DataType
                });
                return Sections.Count - 1;
            }
            return index;
        }
    }

    public sealed class Section
    {
        public BinaryWriter Writer;
        public StreamKind DataType;

        /// <summary>
        /// Position is where the next write lands; both values are cast from long to int.
        /// </summary>
        public int GetPosition()
        {
            return (int)Writer.BaseStream.Position;
        }

        public int GetLength()
        {
            return (int)Writer.BaseStream.Length;
        }

        public void Release()
        {
            // Closing the BinaryWriter also closes its MemoryStream.
            Writer.Close();
            Writer.Dispose();
        }
    }

    /// <summary>
    /// The three fields share offset 0, so setting Bytes and reading Shorts or Ints views the same
    /// buffer as another element type without copying; counts are taken from the stream length.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 2)]
    public sealed class BufferView
    {
        [FieldOffset(0)]
        public byte[] Bytes;

        [FieldOffset(0)]
        public short[] Shorts;

        [FieldOffset(0)]
        public int[] Ints;
    }

    /// <summary>
    /// Run once after all arrays are written, because each call re-encodes the buffers in place; no
    /// section bytes go into the XML here, only elements and attributes.
    /// </summary>
    public static void WriteSamples(XmlWriter writer, SectionCollection sections)
    {
        for (int i = 0; i < sections.Sections.Count; i++)
        {
            writer.WriteStartElement(StringTable.qlt(-1170434844));
            writer.WriteAttributeString(StringTable.qlt(-1170377476), StringTable.qlt(-1170434825) + i.ToString(StringTable.qlt(-1170434870)));
            // Flushing moves any bytes still held by the BinaryWriter into the stream before its
            // buffer is read.
            sections.GetSection(i).Writer.Flush();
            if (sections.GetSection(i).DataType == StreamKind.Floats)
            {
                int length = sections.GetSection(i).GetLength();
                // GetBuffer returns the whole backing array, which can be longer than the data, so
                // the loops stop at GetLength.
                byte[] buffer = ((MemoryStream)sections.GetSection(i).Writer.BaseStream).GetBuffer();
                writer.WriteAttributeString(StringTable.qlt(-1170418574), StringTable.qlt(-1170434260));
                byte[] source = new byte[length];
                Buffer.BlockCopy(buffer, 0, source, 0, length);
                // Splits values into four byte planes, assuming whole 4-byte values: a0..a3 b0..b3
                // become a0 b0 a1 b1 a2 b2 a3 b3.
                for (int j = 0; j < length; j += 4)
                {
                    buffer[j / 4 + 0] = source[j];
                    buffer[j / 4 + length / 4] = source[j + 1];
                    buffer[j / 4 + length / 4 * 2] = source[j + 2];
                    buffer[j / 4 + length / 4 * 3] = source[j + 3];
                }
                writer.WriteAttributeString(StringTable.qlt(-1170418594), StringTable.qlt(-1170434260));
                // Each byte becomes its difference from the byte before; running from the end
                // keeps each predecessor original, and bytes wrap modulo 256 in the default
                // unchecked context, e.g. 10, 12, 11 becomes 10, 2, 255.
                for (int k = length - 1; k > 0; k--)
                {
                    buffer[k] -= buffer[k - 1];
                }
            }
            else if (sections.GetSection(i).DataType == StreamKind.Doubles)
            {
                int length = sections.GetSection(i).GetLength();
                byte[] buffer = ((MemoryStream)sections.GetSection(i).Writer.BaseStream).GetBuffer();
                writer.WriteAttributeString(StringTable.qlt(-1170418607), StringTable.qlt(-1170434260));
                byte[] source = new byte[length];
                Buffer.BlockCopy(buffer, 0, source, 0, length);
                // Same plane split with eight planes, one per byte of each double.
                for (int j = 0; j < length; j += 8)
                {
                    buffer[j / 8 + 0] = source[j];
                    buffer[j / 8 + length / 8] = source[j + 1];
                    buffer[j / 8 + length / 8 * 2] = source[j + 2];
                    buffer[j / 8 + length / 8 * 3] = source[j + 3];
                    buffer[j / 8 + length / 8 * 4] = source[j + 4];
                    buffer[j / 8 + length / 8 * 5] = source[j + 5];
                    buffer[j / 8 + length / 8 * 6] = source[j + 6];
                    buffer[j / 8 + length / 8 * 7] = source[j + 7];
                }
                writer.WriteAttributeString(StringTable.qlt(-1170418594), StringTable.qlt(-1170434260));
                for (int k = length - 1; k > 0; k--)
                {
                    buffer[k] -= buffer[k - 1];
                }
            }
            else if (sections.GetSection(i).DataType == StreamKind.Shorts || sections.GetSection(i).DataType == StreamKind.ShortQuads || sections.GetSection(i).DataType == StreamKind.ShortTriples)
            {
                int count = sections.GetSection(i).GetLength() / 2;
                short[] shorts = new BufferView
                {
                    Bytes = ((MemoryStream)sections.GetSection(i).Writer.BaseStream).GetBuffer()
                }.Shorts;
                if (sections.GetSection(i).DataType == StreamKind.ShortQuads)
                {
                    writer.WriteAttributeString(StringTable.qlt(-1170434879), StringTable.qlt(-1170434260));
                    short[] source = new short[count];
                    Buffer.BlockCopy(shorts, 0, source, 0, count * 2);
                    // Splits groups of four shorts into four planes like the float bytes; count is
                    // expected to be a multiple of 4.
                    for (int j = 0; j < count; j += 4)
                    {
                        shorts[j / 4 + 0] = source[j];
                        shorts[j / 4 + count / 4] = source[j + 1];
                        shorts[j / 4 + count / 4 * 2] = source[j + 2];
                        shorts[j / 4 + count / 4 * 3] = source[j + 3];
                    }
                }
                else if (sections.GetSection(i).DataType == StreamKind.ShortTriples)
                {
                    writer.WriteAttributeString(StringTable.qlt(-1170418499), StringTable.qlt(-1170434260));
                    short[] source = new short[count];
                    Buffer.BlockCopy(shorts, 0, source, 0, count * 2);
                    // Three planes: x0 y0 z0 x1 y1 z1 become x0 x1 y0 y1 z0 z1.
                    for (int j = 0; j < count; j += 3)
                    {
                        shorts[j / 3 + 0] = source[j];
                        shorts[j / 3 + count / 3] = source[j + 1];
                        shorts[j / 3 + count / 3 * 2] = source[j + 2];
                    }
                }
                writer.WriteAttributeString(StringTable.qlt(-1170434271), StringTable.qlt(-1170434260));
                // The delta step runs on 16-bit values for all three short kinds; plain Shorts get
                // only this step.
                for (int k = count - 1; k > 0; k--)
                {
                    shorts[k] -= shorts[k - 1];
                }
            }
            else if (sections.GetSection(i).DataType == StreamKind.Bytes)
            {
                int length = sections.GetSection(i).GetLength();
                byte[] buffer = ((MemoryStream)sections.GetSection(i).Writer.BaseStream).GetBuffer();
                writer.WriteAttributeString(StringTable.qlt(-1170418594), StringTable.qlt(-1170434260));
                // Bytes get only the delta step, with no plane split.
                for (int k = length - 1; k > 0; k--)
                {
                    buffer[k] -= buffer[k - 1];
                }
            }
            else if (sections.GetSection(i).DataType == StreamKind.Ints)
            {
                int count = sections.GetSection(i).GetLength() / 4;
                int[] ints = new BufferView
                {
                    Bytes = ((MemoryStream)sections.GetSection(i).Writer.BaseStream).GetBuffer()
                }.Ints;
                writer.WriteAttributeString(StringTable.qlt(-1170434253), StringTable.qlt(-1170434260));
                // Ints get only the delta step, on 32-bit values through the same overlay.
                for (int k = count - 1; k > 0; k--)
                {
                    ints[k] -= ints[k - 1];
                }
            }
            writer.WriteEndElement();
        }
    }

    public static string WriteDataHeader(XmlWriter writer, SectionCollection sections, int count, string type, int index, int stride)
    {
        // The reference is the offset where the next write lands, so this must run before the
        // array's values are written.
        long position = sections.GetSection(index).GetPosition();
        // Past 700,000,000 bytes the stream is grown ahead to 110% of the needed length, capped
        // and never shrunk; e.g. length 800,000,000 with stride 12 and count 10,000,000 needs
        // 920,000,000 and gets capacity 1,012,000,000.
        if (position > 700000000L)
        {
            MemoryStream stream = sections.GetSection(index).Writer.BaseStream as MemoryStream;
            if (stream != null && stream.Length + stride * count > stream.Capacity)
            {
                stream.Capacity = Math.Max(stream.Capacity, (int)Math.Min(2147483591L, (stream.Length + stride * count) * 11L / 10L));
            }
        }
        // Section 0 uses the offset alone; later sections prefix the index and a table separator,
        // e.g. index 2 at offset 4096 gives 2, the separator, then 4096.
        string reference = index > 0 ? index.ToString() + StringTable.qlt(-1170382700) + position.ToString() : position.ToString();
        writer.WriteAttributeString(StringTable.qlt(-1170373291), reference);
        writer.WriteAttributeString(StringTable.qlt(-1170434887), count.ToString());
        writer.WriteAttributeString(StringTable.qlt(-1170434933), type);
        return reference;
    }

    public static string WriteArray(XmlWriter writer, SectionCollection sections, bool compact, int[] values, bool skipFourth, bool unsigned)
    {
        // unsigned only changes the type name and the casts, since ushort and short, or uint and
        // int, write the same bytes.
        string type = StringTable.qlt(-1170405523) + (unsigned ? StringTable.qlt(-1170401840) : StringTable.qlt(-1170434914)) + (compact ? StringTable.qlt(-1170434835) : StringTable.qlt(-1170434922));
        // skipFourth drops each element whose index mod 4 is 3, so 8 values give count 6, writing
        // indices 0, 1, 2, 4, 5 and 6.
        int count = skipFourth ? values.Length / 4 * 3 : values.Length;
        int size = compact ? count * 2 : count * 4;
        int index = sections.AllocateSection(size, compact ? StreamKind.Shorts : StreamKind.Ints);
        string reference = WriteDataHeader(writer, sections, count, type, index, 12);
        for (int i = 0; i < values.Length; i++)
        {
            if (!skipFourth || (i & 3) != 3)
            {
                if (unsigned)
                {
                    if (compact)
                    {
                        sections.GetSection(index).Writer.Write((ushort)values[i]);
                    }
                    else
                    {
                        sections.GetSection(index).Writer.Write((uint)values[i]);
                    }
                    continue;
                }
                if (compact)
                {
                    // compact keeps the low 16 bits, so 70000 is stored as 4464.
                    sections.GetSection(index).Writer.Write((short)values[i]);
                }
                else
                {
                    sections.GetSection(index).Writer.Write(values[i]);
                }
            }
        }
        return reference;
    }

    public static string FormatPoint(Point2D3 point)
    {
        // Both coordinates use InvariantFormat, joined by the same table separator FormatVector
        // uses.
        return point.X.ToString(InvariantFormat) + StringTable.qlt(-1170372156) + point.Y.ToString(InvariantFormat);
    }

    public static void WriteAttribute(XmlWriter writer, string name, Point2D3 point)
    {
        // Uses the point's own ToString, not FormatPoint.
        writer.WriteAttributeString(name, point.ToString());
    }

    public static string FormatVector(ix vector, string format)
    {
        return string.Concat(new string[]
        {
            vector.ejl.ToString(format, InvariantFormat),
            StringTable.qlt(-1170372156),
            vector.ejm.ToString(format, InvariantFormat),
            StringTable.qlt(-1170372156),
            vector.ejn.ToString(format, InvariantFormat)
        });
    }

    public static string GetAttributeValue(XmlNode node, string name)
    {
        // A missing attribute gives an empty string, which the typed readers below turn into their
        // defaults.
        if (node.Attributes[name] != null)
        {
            return node.Attributes[name].Value;
        }
        return string.Empty;
    }

    public static int GetIntAttribute(XmlNode node, string name)
    {
        int result;
        // A missing or unparsable value gives 0, so 0 can also mean absent; e.g. 12 gives 12 and
        // 1.5 gives 0.
        if (int.TryParse(GetAttributeValue(node, name), NumberStyles.Integer, Formats.eqt, out result))
        {
            return result;
        }
        return 0;
    }

    public static bool GetBoolAttribute(XmlNode node, string name)
    {
        bool result;
        // bool.TryParse accepts true or false in any letter case with surrounding whitespace;
        // anything else gives false.
        if (bool.TryParse(GetAttributeValue(node, name), out result))
        {
            return result;
        }
        return false;
    }

    public static string GetStringAttribute(XmlNode node, string name)
    {
        // Gives the attribute value, or an empty string when the attribute is missing.
        string value = GetAttributeValue(node, name);
        string result = string.Empty;
        try
        {
            result = value;
        }
        catch (Exception)
        {
        }
        return result;
    }
}
