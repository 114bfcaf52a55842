/*
 * Writes numeric data into in-memory binary channels and writes XML attributes that point into
 * them. Writers such as WriteIntData first reserve a channel by kind through
 * ChannelSet.ReserveChannel. They then record its index and current position with
 * WriteDataReference and append values through the channel's BinaryWriter. WriteChannels emits one
 * Buffer element per channel and, depending on the kind, rearranges and delta-encodes the stream
 * contents in place, so it belongs after all writes. The remaining helpers format numbers with a
 * fixed culture and read attributes back with defaults for missing or malformed values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Xml;
using System.IO;

internal sealed partial class PageWriter
{
	/// <summary>
	/// It is built with useUserOverride false, so numbers use en-US symbols, such as '.' for
	/// decimals, whatever the machine's settings.
	/// </summary>
	public static NumberFormatInfo LocaleNumberFormat = new CultureInfo("en-US", false).NumberFormat;

    /// <summary>
    /// Each Buffer element carries the channel's list index, the same index WriteDataReference
    /// records in a buffer attribute.
    /// </summary>
    public static void WriteChannels(XmlWriter writer, ChannelSet buffers)
    {
        
        for (int i = 0; i < buffers.Channels.Count; i++)
        {
            writer.WriteStartElement("Buffer");
            writer.WriteAttributeString("index", "" + i);
            // Flushing puts everything written through the BinaryWriter into the MemoryStream
            // before its array is read.
            buffers.GetChannel(i).Writer.Flush();
            if (buffers.GetChannel(i).Kind == ChannelKind.Delta32)
            {
                int count = buffers.GetChannel(i).GetLength();
                // GetBuffer exposes the stream's own array, which can be longer than the data.
                // Edits below therefore change the stream in place, and each loop stops at count.
                byte[] data = ((MemoryStream)buffers.GetChannel(i).Writer.BaseStream).GetBuffer();
                writer.WriteAttributeString("delta", "32");

                
                // Splits 32-bit elements into four byte planes. With count 8 and elements a0..a3,
                // b0..b3, the data becomes a0 b0 a1 b1 a2 b2 a3 b3. The copy is needed because the
                // planes overwrite bytes not yet read.
                byte[] temp = new byte[count];
                Buffer.BlockCopy(data, 0, temp, 0, count);
                for (int n = 0; n < count; n += 4)
                {
                    data[(n / 4) + 0 * count / 4] = temp[n + 0];
                    data[(n / 4) + 1 * count / 4] = temp[n + 1];
                    data[(n / 4) + count / 4 * 2] = temp[n + 2];
                    data[(n / 4) + count / 4 * 3] = temp[n + 3];
                }

                writer.WriteAttributeString("encoding", "split");

                // Delta-encodes each byte against the one before it, wrapping modulo 256. Running
                // from the end keeps every subtracted neighbour at its original value; for example
                // 5,7,6 becomes 5,2,255.
                for (int n = count - 1; n > 0; --n)
                    data[n] -= data[n - 1];
            }
            else if (buffers.GetChannel(i).Kind == ChannelKind.Delta64)
            {
                int count = buffers.GetChannel(i).GetLength();
                byte[] data = ((MemoryStream)buffers.GetChannel(i).Writer.BaseStream).GetBuffer();
                writer.WriteAttributeString("delta", "64");
                
                byte[] temp = new byte[count];
                Buffer.BlockCopy(data, 0, temp, 0, count);
                // The same transposition for 64-bit elements gives eight planes of count/8 bytes.
                for (int n = 0; n < count; n += 8)
                {
                    data[(n / 8) + 0 * count / 8] = temp[n + 0];
                    data[(n / 8) + 1 * count / 8] = temp[n + 1];
                    data[(n / 8) + count / 8 * 2] = temp[n + 2];
                    data[(n / 8) + count / 8 * 3] = temp[n + 3];
                    data[(n / 8) + count / 8 * 4] = temp[n + 4];
                    data[(n / 8) + count / 8 * 5] = temp[n + 5];
                    data[(n / 8) + count / 8 * 6] = temp[n + 6];
                    data[(n / 8) + count / 8 * 7] = temp[n + 7];
                }

                writer.WriteAttributeString("encoding", "split");

                for (int n = count - 1; n > 0; --n)
                    data[n] -= data[n - 1];
            }
            else if (buffers.GetChannel(i).Kind == ChannelKind.Delta16 || 
                    buffers.GetChannel(i).Kind == ChannelKind.Delta16Triangles ||
                    buffers.GetChannel(i).Kind == ChannelKind.Delta16Quads)
            {
                // Here count is the number of 16-bit values. BufferView lets the same array be
                // indexed as short[] without copying.
                int count = buffers.GetChannel(i).GetLength() / 2;
                BufferView dh = new BufferView();
                dh.Bytes = ((MemoryStream)buffers.GetChannel(i).Writer.BaseStream).GetBuffer();
                short[] points = dh.Shorts;
                
                if (buffers.GetChannel(i).Kind == ChannelKind.Delta16Quads)
                {
                    writer.WriteAttributeString("encoding", "quad");
                    short[] temp = new short[count];
                    Buffer.BlockCopy(points, 0, temp, 0, count * 2);
                    // Quad data goes into four planes of count/4 values each: the first, second,
                    // third and fourth value of every group of four.
                    for (int n = 0; n < count; n += 4)
                    {
                        points[(n / 4) + 0 * count / 4] = temp[n + 0];
                        points[(n / 4) + 1 * count / 4] = temp[n + 1];
                        points[(n / 4) + count / 4 * 2] = temp[n + 2];
                        points[(n / 4) + count / 4 * 3] = temp[n + 3];
                    }

                }
                else if (buffers.GetChannel(i).Kind == ChannelKind.Delta16Triangles)
                {
                    writer.WriteAttributeString("encoding", "triangle");
                    
                    short[] temp = new short[count];
                    Buffer.BlockCopy(points, 0, temp, 0, count * 2);
                    // Triangle data is split the same way into three planes, one per corner.
                    for (int n = 0; n < count; n += 3)
                    {
                        points[(n / 3) + 0 * count / 3] = temp[n + 0];
                        points[(n / 3) + 1 * count / 3] = temp[n + 1];
                        points[(n / 3) + count / 3 * 2] = temp[n + 2];
                    }
                }

                writer.WriteAttributeString("delta", "16");
                // The 16-bit delta runs for all three 16-bit kinds after any plane split, wrapping
                // within short range.
                for (int n = count - 1; n > 0; --n)
                    points[n] -= points[n - 1];
            }
            else if (buffers.GetChannel(i).Kind == ChannelKind.Delta8)
            {
                int count = buffers.GetChannel(i).GetLength();
                byte[] points = ((MemoryStream)buffers.GetChannel(i).Writer.BaseStream).GetBuffer();

                writer.WriteAttributeString("encoding", "-");
                
                // Delta8 gets plain byte deltas with no plane split.
                for (int n = count - 1; n > 0; --n)
                    points[n] -= points[n - 1];
            }
            else if (buffers.GetChannel(i).Kind == ChannelKind.DeltaInt)
            {
                // DeltaInt gets deltas over length/4 int values with no plane split.
                int count = buffers.GetChannel(i).GetLength() / 4;
                BufferView dh = new BufferView();
                dh.Bytes = ((MemoryStream)buffers.GetChannel(i).Writer.BaseStream).GetBuffer();
                int[] points = dh.Ints;
                writer.WriteAttributeString("encoding", "-");
                for (int n = count - 1; n > 0; --n)
                    points[n] -= points[n - 1];
            }
            // Any other kind, such as the default one, gets an element with only its index, and
            // its bytes are left untouched.
            writer.WriteEndElement();
        }
    }

	/// <summary>
	/// Records where data about to be appended will start: the channel's current position, and its
	/// index when that is not 0.
	/// </summary>
	public static string WriteDataReference(XmlWriter writer, ChannelSet buffers, int count, string format, int index, int stride)
    {
        MemoryStream stream;
        long desired_size = buffers.GetChannel(index).GetPosition();
        // Only a MemoryStream past 700,000,000 bytes is pre-grown. The new capacity is 110% of
        // length plus stride·count, capped by the constant and never below the current capacity.
        // Example: 800,000,000 plus 12·1,000,000 gives 893,200,000.
        if (desired_size > 700000000 && buffers.GetChannel(index).Writer.BaseStream is MemoryStream)
        {
            MemoryStream desired_stream;
            desired_stream = buffers.GetChannel(index).Writer.BaseStream as MemoryStream;
            stream = desired_stream;
            if (stream.Length + stride * count > stream.Capacity)
            {
                int newCapacity = Math.Max(stream.Capacity, (int)Math.Min(0x7FFFFFC7, (stream.Length + stride * count) * 11 / 10));
                stream.Capacity = newCapacity;
            }
        }

        // Channel 0 at position 512 gives "512"; channel 2 at 512 gives "2,512".
        string asBuffer = index > 0? index.ToString() + "," + desired_size.ToString() : desired_size.ToString();
        writer.WriteAttributeString("buffer", asBuffer);
        writer.WriteAttributeString("count", count.ToString());
        writer.WriteAttributeString("offset", format);
        return asBuffer;
    }

	/// <summary>
	/// Writes one reference attribute set, then appends the values to the reserved channel as 16-
	/// or 32-bit, signed or unsigned integers.
	/// </summary>
	public static string WriteIntData(XmlWriter writer, ChannelSet buffers, bool byte16, int[] points, bool quads, bool unsigneddata)
    {
        // For example, byte16 and unsigneddata both true give "byteu16".
        string attribute = "byte" + (unsigneddata?"u":"") + (byte16?"16":"32");
        // With quads, the fourth value of each group of four is dropped, so 8 values write 6.
        int filteredsize = quads ? points.Length / 4 * 3 : points.Length;
        int blob_stride = byte16 ? filteredsize * 2 : filteredsize * 4;
        // blob_stride is the byte size about to be written. ReserveChannel uses it to switch to a
        // fresh channel of the same kind when the current one would pass 700,000,000 bytes.
        int blob_index = buffers.ReserveChannel(blob_stride, byte16 ? ChannelKind.Delta16 : ChannelKind.DeltaInt);

		// The reference is written before the values, so it points at the position where they
		// begin.
		string asBuffer = PageWriter.WriteDataReference(writer, buffers, filteredsize, attribute, blob_index, 12);
        for (int i = 0; i < points.Length; i++)
        {
            // Index 3, 7, 11 and so on (i & 3 == 3) is the skipped fourth value.
            if (quads && ((i & 3) == 3)) continue;
            if (unsigneddata)
            {
                if (byte16)
                    buffers.GetChannel(blob_index).Writer.Write((UInt16)points[i]);
                else
                    buffers.GetChannel(blob_index).Writer.Write((UInt32)points[i]);
            }
            else
            {
                if (byte16)
                    buffers.GetChannel(blob_index).Writer.Write((Int16)points[i]);
                else
                    buffers.GetChannel(blob_index).Writer.Write((Int32)points[i]);
            }
        }

		return asBuffer;
    }
	/// <summary>
	/// Formats as "x,y" with the fixed culture.
	/// </summary>
	public static string FormatPoint(Vector2 pos) { return pos.X.ToString(LocaleNumberFormat) + "," + pos.Y.ToString(LocaleNumberFormat); }
	public static void WritePointAttribute(XmlWriter writer, string attribute, Vector2 value)
	{
        writer.WriteAttributeString(attribute, value.ToString());
	}
	/// <summary>
	/// Applies format to each component and joins the three with commas using the fixed culture.
	/// </summary>
	public static string FormatVector3(Vector3 vector, string format)
	{
		return string.Concat(new string[]
		{
			vector.X.ToString(format, LocaleNumberFormat),
			",",
			vector.Y.ToString(format, LocaleNumberFormat),
			",",
			vector.Z.ToString(format, LocaleNumberFormat)
		});
	}
	/// <summary>
	/// A missing attribute yields an empty string.
	/// </summary>
	public static string GetAttributeValue(XmlNode temp, string attribute)
	{
		if (temp.Attributes[attribute] != null)
			return temp.Attributes[attribute].Value;
		return string.Empty;
	}
	/// <summary>
	/// A missing or unparsable value yields 0.
	/// </summary>
	public static int GetIntAttribute(XmlNode temp, string attribute)
	{
		int result;
		if (int.TryParse(GetAttributeValue(temp, attribute), System.Globalization.NumberStyles.Integer, Cultures.Numbers, out result))
			return result;
		return 0;
	}
	/// <summary>
	/// bool.TryParse accepts only "true" or "false", ignoring case and surrounding whitespace.
	/// Anything else, including a missing attribute, gives false.
	/// </summary>
	public static bool GetBoolAttribute(XmlNode temp, string attribute)
	{
		bool result;
		if (bool.TryParse(GetAttributeValue(temp, attribute), out result))
			return result;
		return false;
    }
	public static string GetAttributeOrEmpty(XmlNode temp, string attribute)
	{
		string str1 = GetAttributeValue(temp, attribute);
		var str2 = string.Empty;
		try
		{
			str2 = str1;
		}
		catch (Exception ) {}
		return str2;
	}

	/// <summary>
	/// One BinaryWriter over a stream, plus the kind that selects how WriteChannels encodes it.
	/// </summary>
	public sealed class Channel
	{
		public BinaryWriter Writer;
		public ChannelKind Kind;

		public int GetPosition()
		{
			return (int)Writer.BaseStream.Position;
		}

		public int GetLength()
		{
			return (int)Writer.BaseStream.Length;
		}

		public void CloseStream()
		{
			Writer.Close();
			Writer.Dispose();
		}
	}

	/// <summary>
	/// Owns the channels. A channel's index in Channels is the number written to XML, so channels
	/// are only appended until Dispose.
	/// </summary>
	public sealed class ChannelSet : IDisposable
	{
		public List<Channel> Channels = new List<Channel>();

		public ChannelSet(List<ChannelKind> kinds)
		{
			foreach (ChannelKind kind in kinds)
			{
				Channels.Add(new Channel { Kind = kind, Writer = new BinaryWriter(new MemoryStream()) });
			}
		}

		/// <summary>
		/// Defaults put Delta16 at index 0, DeltaInt at 1 and Delta16Quads at 2.
		/// </summary>
		public ChannelSet(bool defaults)
		{
			if (defaults)
			{
				Channels.Add(new Channel { Kind = ChannelKind.Delta16, Writer = new BinaryWriter(new MemoryStream()) });
				Channels.Add(new Channel { Kind = ChannelKind.DeltaInt, Writer = new BinaryWriter(new MemoryStream()) });
				Channels.Add(new Channel { Kind = ChannelKind.Delta16Quads, Writer = new BinaryWriter(new MemoryStream()) });
				return;
			}
			// Otherwise there is a single channel of the default kind, which FindChannelIndex
			// falls back to for any kind.
			Channels.Add(new Channel { Writer = new BinaryWriter(new MemoryStream()) });
		}

		public Channel GetChannel(int index)
		{
			return Channels[index];
		}

		/// <summary>
		/// Closes every channel's writer and empties the list, after which indexes written earlier
		/// no longer resolve.
		/// </summary>
		public void Dispose()
		{
			foreach (Channel channel in Channels)
			{
				channel.CloseStream();
			}
			Channels.Clear();
		}

		/// <summary>
		/// Prefers the last channel of the requested kind, so an overflow channel added later takes
		/// over from the original.
		/// </summary>
		public int FindChannelIndex(ChannelKind kind)
		{
			for (int i = Channels.Count - 1; i >= 0; i--)
			{
				if (Channels[i].Kind == kind)
					return i;
			}
			// Next it falls back to the last channel whose kind has the enum's zero value.
			for (int i = Channels.Count - 1; i >= 0; i--)
			{
				if (Channels[i].Kind == 0)
					return i;
			}
			// Otherwise it returns the last channel, or −1 when there are none.
			return Channels.Count - 1;
		}

		public int ReserveChannel(int size, ChannelKind kind)
		{
			int index = FindChannelIndex(kind);
			// Example: a channel holding 699,999,000 bytes with 2,000 more requested gets a new
			// channel appended, and its index is returned.
			if (Channels[index].GetLength() + size > 700000000)
			{
				Channels.Add(new Channel { Writer = new BinaryWriter(new MemoryStream()), Kind = Channels[index].Kind });
				return Channels.Count - 1;
			}
			return index;
		}
	}

	/// <summary>
	/// All three fields share offset 0, so assigning Bytes lets the same array be read as short[]
	/// or int[] without copying. The array still reports its byte count as Length, which is why
	/// callers take counts from the stream length.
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
}
