
internal static class ProjectStore
{
    public static global::IProjectDataSource CreateRequest(this global::Item item, string s, global::Identifier2 sAS)
    {
        global::BimSoftware bimSoftware = global::CadSession.GetProgramType();
        return new global::ApiCacheClient(item.ServiceBaseUrl, s, bimSoftware, sAS);
    }

    public static bool IsSdsEnabled()
    {
        if (global::StoreProvider.GetEnvironment() != global::DeploymentEnvironment.Prod)
        {
            return global::ConfigCache.GetBool(global::Calbedex.Plugins.Core.Config.PluginConfigKey.EnableSDS);
        }

        return true;
    }
}

internal sealed class SampleXmlSerializer
{
    public static global::System.Globalization.NumberFormatInfo InvariantFormat = new global::System.Globalization.CultureInfo(global::StringTable.kjf(1874080049), useUserOverride: false).NumberFormat;

    public static void WriteSamples(global::System.Xml.XmlWriter writer, SampleXmlSerializer.ChunkBufferSet chunks)
    {
        int num = 0;
        while (true)
        {
            if (num < chunks.Chunks.Count)
            {
                writer.WriteStartElement(global::StringTable.kjf(1874186772));
                writer.WriteAttributeString(global::StringTable.kjf(1874080268), global::StringTable.kjf(1874186759) + num.ToString(global::StringTable.kjf(1874186810)));
                chunks.Chunk(num).Writer.Flush();
                if (chunks.Chunk(num).Kind == SampleXmlSerializer.ChunkKind.Floats)
                {
                    int length = chunks.Chunk(num).GetLength();
                    byte[] buffer = ((global::System.IO.MemoryStream)chunks.Chunk(num).Writer.BaseStream).GetBuffer();
                    writer.WriteAttributeString(global::StringTable.kjf(1874170498), global::StringTable.kjf(1874186716));
                    byte[] copy = new byte[length];
                    global::System.Buffer.BlockCopy(buffer, 0, copy, 0, length);
                    for (int i = 0; i < length; i += 4)
                    {
                        buffer[i / 4 + 0] = copy[i + 0];
                        buffer[i / 4 + length / 4] = copy[i + 1];
                        buffer[i / 4 + length / 4 * 2] = copy[i + 2];
                        buffer[i / 4 + length / 4 * 3] = copy[i + 3];
                    }

                    writer.WriteAttributeString(global::StringTable.kjf(1874170542), global::StringTable.kjf(1874186716));
                    for (int num2 = length - 1; num2 > 0; num2--)
                    {
                        buffer[num2] -= buffer[num2 - 1];
                    }
                }
                else if (chunks.Chunk(num).Kind == SampleXmlSerializer.ChunkKind.Doubles)
                {
                    int length2 = chunks.Chunk(num).GetLength();
                    byte[] buffer2 = ((global::System.IO.MemoryStream)chunks.Chunk(num).Writer.BaseStream).GetBuffer();
                    writer.WriteAttributeString(global::StringTable.kjf(1874170529), global::StringTable.kjf(1874186716));
                    byte[] copy2 = new byte[length2];
                    global::System.Buffer.BlockCopy(buffer2, 0, copy2, 0, length2);
                    for (int j = 0; j < length2; j += 8)
                    {
                        buffer2[j / 8 + 0] = copy2[j + 0];
                        buffer2[j / 8 + length2 / 8] = copy2[j + 1];
                        buffer2[j / 8 + length2 / 8 * 2] = copy2[j + 2];
                        buffer2[j / 8 + length2 / 8 * 3] = copy2[j + 3];
                        buffer2[j / 8 + length2 / 8 * 4] = copy2[j + 4];
                        buffer2[j / 8 + length2 / 8 * 5] = copy2[j + 5];
                        buffer2[j / 8 + length2 / 8 * 6] = copy2[j + 6];
                        buffer2[j / 8 + length2 / 8 * 7] = copy2[j + 7];
                    }

                    writer.WriteAttributeString(global::StringTable.kjf(1874170542), global::StringTable.kjf(1874186716));
                    for (int num3 = length2 - 1; num3 > 0; num3--)
                    {
                        buffer2[num3] -= buffer2[num3 - 1];
                    }
                }
                else if (chunks.Chunk(num).Kind == SampleXmlSerializer.ChunkKind.Shorts || chunks.Chunk(num).Kind == SampleXmlSerializer.ChunkKind.ShortQuads || chunks.Chunk(num).Kind == SampleXmlSerializer.ChunkKind.ShortTriples)
                {
                    int count = chunks.Chunk(num).GetLength() / 2;
                    short[] shorts = new SampleXmlSerializer.ArrayView
                    {
                        Bytes = ((global::System.IO.MemoryStream)chunks.Chunk(num).Writer.BaseStream).GetBuffer()
                    }.Shorts;
                    if (chunks.Chunk(num).Kind == SampleXmlSerializer.ChunkKind.ShortQuads)
                    {
                        writer.WriteAttributeString(global::StringTable.kjf(1874186801), global::StringTable.kjf(1874186716));
                        short[] copy3 = new short[count];
                        global::System.Buffer.BlockCopy(shorts, 0, copy3, 0, count * 2);
                        for (int l = 0; l < count; l += 4)
                        {
                            shorts[l / 4 + 0] = copy3[l];
                            shorts[l / 4 + count / 4] = copy3[l + 1];
                            shorts[l / 4 + count / 4 * 2] = copy3[l + 2];
                            shorts[l / 4 + count / 4 * 3] = copy3[l + 3];
                        }
                    }
                    else if (chunks.Chunk(num).Kind == SampleXmlSerializer.ChunkKind.ShortTriples)
                    {
                        writer.WriteAttributeString(global::StringTable.kjf(1874170445), global::StringTable.kjf(1874186716));
                        short[] copy4 = new short[count];
                        global::System.Buffer.BlockCopy(shorts, 0, copy4, 0, count * 2);
                        for (int m = 0; m < count; m += 3)
                        {
                            shorts[m / 3 + 0] = copy4[m];
                            shorts[m / 3 + count / 3] = copy4[m + 1];
                            shorts[m / 3 + count / 3 * 2] = copy4[m + 2];
                        }
                    }

                    writer.WriteAttributeString(global::StringTable.kjf(1874186705), global::StringTable.kjf(1874186716));
                    for (int num4 = count - 1; num4 > 0; num4--)
                    {
                        shorts[num4] -= shorts[num4 - 1];
                    }
                }
                else if (chunks.Chunk(num).Kind == SampleXmlSerializer.ChunkKind.Bytes)
                {
                    int length4 = chunks.Chunk(num).GetLength();
                    byte[] bytes = ((global::System.IO.MemoryStream)chunks.Chunk(num).Writer.BaseStream).GetBuffer();
                    writer.WriteAttributeString(global::StringTable.kjf(1874170542), global::StringTable.kjf(1874186716));
                    for (int num5 = length4 - 1; num5 > 0; num5--)
                    {
                        bytes[num5] -= bytes[num5 - 1];
                    }
                }
                else if (chunks.Chunk(num).Kind == SampleXmlSerializer.ChunkKind.Ints)
                {
                    int count5 = chunks.Chunk(num).GetLength() / 4;
                    int[] ints = new SampleXmlSerializer.ArrayView
                    {
                        Bytes = ((global::System.IO.MemoryStream)chunks.Chunk(num).Writer.BaseStream).GetBuffer()
                    }.Ints;
                    writer.WriteAttributeString(global::StringTable.kjf(1874186691), global::StringTable.kjf(1874186716));
                    for (int n = count5 - 1; n > 0; n--)
                    {
                        ints[n] -= ints[n - 1];
                    }
                }

                writer.WriteEndElement();
                num++;
                continue;
            }

            break;
        }
    }

    public static string WriteChunkHeader(global::System.Xml.XmlWriter writer, SampleXmlSerializer.ChunkBufferSet chunks, int count, string type, int chunkIndex, int elementSize)
    {
        long position = chunks.Chunk(chunkIndex).GetPosition();
        if (position > 700000000L)
        {
            global::System.IO.MemoryStream stream = chunks.Chunk(chunkIndex).Writer.BaseStream as global::System.IO.MemoryStream;
            if (stream != null && stream.Length + elementSize * count > stream.Capacity)
            {
                int capacity = global::System.Math.Max(stream.Capacity, (int)global::System.Math.Min(2147483591L, (stream.Length + elementSize * count) * 11L / 10L));
                stream.Capacity = capacity;
            }
        }

        string offset = chunkIndex > 0 ? chunkIndex.ToString() + global::StringTable.kjf(1874077284) + position.ToString() : position.ToString();
        writer.WriteAttributeString(global::StringTable.kjf(1874117541), offset);
        writer.WriteAttributeString(global::StringTable.kjf(1874186825), count.ToString());
        writer.WriteAttributeString(global::StringTable.kjf(1874186875), type);
        return offset;
    }

    public static string WriteIntArray(global::System.Xml.XmlWriter writer, SampleXmlSerializer.ChunkBufferSet ctx, bool is16, int[] indices, bool wantHalfEdge, bool primitiveRestart)
    {
        string type = global::StringTable.kjf(1874084253) + (primitiveRestart ? global::StringTable.kjf(1874088736) : global::StringTable.kjf(1874186862)) + (is16 ? global::StringTable.kjf(1874186781) : global::StringTable.kjf(1874186854));
        int count = wantHalfEdge ? indices.Length / 4 * 3 : indices.Length;
        int size = count * 4;
        if (is16)
        {
            size = count * 2;
        }

        int chunkIndex = ctx.ReserveChunk(size, is16 ? SampleXmlSerializer.ChunkKind.Shorts : SampleXmlSerializer.ChunkKind.Ints);
        string offset = WriteChunkHeader(writer, ctx, count, type, chunkIndex, 12);
        for (int i = 0; i < indices.Length; i++)
        {
            if (!wantHalfEdge || (i & 3) != 3)
            {
                if (primitiveRestart)
                {
                    if (is16)
                    {
                        ctx.Chunk(chunkIndex).Writer.Write((ushort)indices[i]);
                    }
                    else
                    {
                        ctx.Chunk(chunkIndex).Writer.Write((uint)indices[i]);
                    }
                }
                else if (is16)
                {
                    ctx.Chunk(chunkIndex).Writer.Write((short)indices[i]);
                }
                else
                {
                    ctx.Chunk(chunkIndex).Writer.Write(indices[i]);
                }
            }
        }

        return offset;
    }

    public static string FormatPoint(global::Vector2 vec2)
    {
        return vec2.X.ToString(InvariantFormat) + global::StringTable.kjf(1874120500) + vec2.Y.ToString(InvariantFormat);
    }

    public static void WriteAttribute(global::System.Xml.XmlWriter writer, string text, global::Vector2 value)
    {
        writer.WriteAttributeString(text, value.ToString());
    }

    public static string FormatBounds(global::Vector3 point, string text)
    {
        string[] array = new string[5]
        {
            point.X.ToString(text, InvariantFormat),
            global::StringTable.kjf(1874120500),
            null,
            null,
            null
        };
        array[2] = point.Y.ToString(text, InvariantFormat);
        array[3] = global::StringTable.kjf(1874120500);
        array[4] = point.Z.ToString(text, InvariantFormat);
        return string.Concat(array);
    }

    public static string ReadAttribute(global::System.Xml.XmlNode node, string text)
    {
        if (node.Attributes[text] != null)
        {
            return node.Attributes[text].Value;
        }

        return string.Empty;
    }

    public static int ReadInt(global::System.Xml.XmlNode node, string text)
    {
        if (int.TryParse(ReadAttribute(node, text), global::System.Globalization.NumberStyles.Integer, global::Cultures.Numbers, out var result))
        {
            return result;
        }

        return 0;
    }

    public static bool ReadBool(global::System.Xml.XmlNode node, string text)
    {
        if (bool.TryParse(ReadAttribute(node, text), out var result))
        {
            return result;
        }

        return false;
    }

    public static string ReadStringSafe(global::System.Xml.XmlNode node, string text)
    {
        string result = ReadAttribute(node, text);
        try
        {
            return result;
        }
        catch (global::System.Exception)
        {
        }

        return string.Empty;
    }

    public enum ChunkKind
    {
        Mixed = 0,
        Bytes = 1,
        Shorts = 2,
        Ints = 3,
        Floats = 4,
        Doubles = 5,
        ShortTriples = 7,
        ShortQuads = 8
    }

    public sealed class ChunkBuffer
    {
        public global::System.IO.BinaryWriter Writer;

        public SampleXmlSerializer.ChunkKind Kind;

        public int GetPosition()
        {
            return (int)Writer.BaseStream.Position;
        }

        public int GetLength()
        {
            return (int)Writer.BaseStream.Length;
        }

        public void Close()
        {
            Writer.Close();
            Writer.Dispose();
        }
    }

    [global::System.Reflection.DefaultMember("Item")]
    public sealed class ChunkBufferSet : global::System.IDisposable
    {
        public global::System.Collections.Generic.List<SampleXmlSerializer.ChunkBuffer> Chunks = new global::System.Collections.Generic.List<SampleXmlSerializer.ChunkBuffer>();

        public ChunkBufferSet(global::System.Collections.Generic.List<SampleXmlSerializer.ChunkKind> kinds)
        {
            foreach (SampleXmlSerializer.ChunkKind kind in kinds)
            {
                Chunks.Add(new SampleXmlSerializer.ChunkBuffer
                {
                    Kind = kind,
                    Writer = new global::System.IO.BinaryWriter(new global::System.IO.MemoryStream())
                });
            }
        }

        public ChunkBufferSet(bool split)
        {
            if (split)
            {
                Chunks.Add(new SampleXmlSerializer.ChunkBuffer
                {
                    Kind = SampleXmlSerializer.ChunkKind.Shorts,
                    Writer = new global::System.IO.BinaryWriter(new global::System.IO.MemoryStream())
                });
                Chunks.Add(new SampleXmlSerializer.ChunkBuffer
                {
                    Kind = SampleXmlSerializer.ChunkKind.Ints,
                    Writer = new global::System.IO.BinaryWriter(new global::System.IO.MemoryStream())
                });
                Chunks.Add(new SampleXmlSerializer.ChunkBuffer
                {
                    Kind = SampleXmlSerializer.ChunkKind.ShortQuads,
                    Writer = new global::System.IO.BinaryWriter(new global::System.IO.MemoryStream())
                });
                return;
            }

            Chunks.Add(new SampleXmlSerializer.ChunkBuffer
            {
                Writer = new global::System.IO.BinaryWriter(new global::System.IO.MemoryStream())
            });
        }

        public SampleXmlSerializer.ChunkBuffer Chunk(int index)
        {
            return Chunks[index];
        }

        public void Dispose()
        {
            foreach (SampleXmlSerializer.ChunkBuffer item in Chunks)
            {
                item.Close();
            }

            Chunks.Clear();
        }

        public int FindIndex(SampleXmlSerializer.ChunkKind kind)
        {
            for (int num = Chunks.Count - 1; num >= 0; num--)
            {
                if (Chunks[num].Kind == kind)
                {
                    return num;
                }
            }

            for (int num2 = Chunks.Count - 1; num2 >= 0; num2--)
            {
                if (Chunks[num2].Kind == SampleXmlSerializer.ChunkKind.Mixed)
                {
                    return num2;
                }
            }

            return Chunks.Count - 1;
        }

        public int ReserveChunk(int size, SampleXmlSerializer.ChunkKind kind)
        {
            int num = FindIndex(kind);
            if (Chunks[num].GetLength() + size > 700000000)
            {
                Chunks.Add(new SampleXmlSerializer.ChunkBuffer
                {
                    Writer = new global::System.IO.BinaryWriter(new global::System.IO.MemoryStream()),
                    Kind = Chunks[num].Kind
                });
                return Chunks.Count - 1;
            }

            return num;
        }
    }

    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Explicit, Pack = 2)]
    public sealed class ArrayView
    {
        [global::System.Runtime.InteropServices.FieldOffset(0)]
        public byte[] Bytes;

        [global::System.Runtime.InteropServices.FieldOffset(0)]
        public short[] Shorts;

        [global::System.Runtime.InteropServices.FieldOffset(0)]
        public int[] Ints;
    }
}

[global::System.AttributeUsage(global::System.AttributeTargets.Property | global::System.AttributeTargets.Field | global::System.AttributeTargets.Parameter)]
public sealed class StringKeyAttribute : global::System.Attribute
{
    private readonly string key;

    public StringKeyAttribute([global::MarkerAttribute3] string key)
    {
        this.key = key;
    }

    [global::BrowsableAttribute]
    public string Key
    {
        get
        {
            return key;
        }
    }
}

internal sealed class InstanceRegistry : global::ValidatorBase<global::IDeliveryInfo>
{
}

internal sealed partial class CircularList<T0> where T0 : class
{
    private global::ComponentStore store;

    private CircularList<T0>.MatchPredicate matches;

    private CircularList<T0>.RingNode head;

    public CircularList(global::ComponentStore store, CircularList<T0>.MatchPredicate matches)
    {
        this.store = store;
        this.matches = matches;
        osv();
    }

    public bool IsEmpty()
    {
        return head.Next == head;
    }

    public void Clear()
    {
        store.SetValue<CircularList<T0>.RingNode>(ref head);
    }

    public CircularList<T0>.RingNode Locate(T0 val)
    {
        return osy(head, val);
    }

    public CircularList<T0>.RingNode FindNext(T0 val)
    {
        CircularList<T0>.RingNode node = head;
        while (true)
        {
            node = node.Next;
            if (node.Value == null || matches(val, node.Value))
            {
                break;
            }
        }

        return node;
    }

    public CircularList<T0>.RingNode First()
    {
        return head.Next;
    }

    public void Remove(CircularList<T0>.RingNode node)
    {
        node.Next.Previous = node.Previous;
        node.Previous.Next = node.Next;
        store.SetValue<CircularList<T0>.RingNode>(ref node);
    }

    public sealed class RingNode : global::IRegistrable<CircularList<T0>.RingNode>
    {
        internal T0 Value;

        internal CircularList<T0>.RingNode Previous;

        internal CircularList<T0>.RingNode Next;

        public T0 GetValue()
        {
            return Value;
        }

        public CircularList<T0>.RingNode GetPrevious()
        {
            return Previous;
        }

        public CircularList<T0>.RingNode GetNext()
        {
            return Next;
        }

        public void Attach(global::ComponentStore m)
        {
            Value = null;
            Previous = null;
            Next = null;
        }

        public void Detach(global::ComponentStore arg)
        {
            Value = null;
            Previous = null;
            Next = null;
        }
    }

    public delegate bool MatchPredicate(T0 p0, T0 p1);
}
