/*
 * Turns integer ids into strings stored in an embedded resource of this assembly. Resolve returns
 * a cached string when one exists and otherwise calls Decode. Under a lock on the cache, Decode
 * opens the resource on first use and derives a seed from values gathered by the static
 * constructor and at opening. It then seeks to a position computed from the id and reads that
 * entry's key table, length word and bytes. Outside the lock the bytes are unmasked, optionally
 * decompressed, turned into ANSI or UTF-16 text, and interned into the cache.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

internal static partial class StringResolver
{
    /// <summary>
    /// Holds the value mixed in by the static constructor. Decode folds it into the seed when it
    /// opens the resource and then resets it to zero.
    /// </summary>
    private static int seedAccumulator;

    /// <summary>
    /// This assembly's public key token, or null when it has none. It is used as an extra byte mask
    /// and is cleared when the reader closes.
    /// </summary>
    private static byte[] publicKeyToken;

    /// <summary>
    /// A key table shared by all entries, read from the resource header when its stored length is
    /// nonzero.
    /// </summary>
    private static byte[] keyTable;

    /// <summary>
    /// Maps ids to decoded strings. It is also the lock object for every use of the reader and the
    /// shared fields.
    /// </summary>
    private static System.Collections.Concurrent.ConcurrentDictionary<int, string> cache;

    /// <summary>
    /// The size of each entry's own key table when there is no shared table; -1 means each entry
    /// stores its own size.
    /// </summary>
    private static short keyTableLength;

    /// <summary>
    /// The seed computed when the resource is opened. Later calls reuse it, and it also masks
    /// per-entry key tables.
    /// </summary>
    private static int streamKey;

    private static ResolveFlags flags;

    /// <summary>
    /// Null before the first Decode, and null again after the cache fills and the stream is closed.
    /// </summary>
    private static BinaryStreamReader reader;

    /// <summary>
    /// A value mixed during opening. Decode compares it with fixed values and takes a snapshot of
    /// it to choose how an entry is decoded.
    /// </summary>
    private static int state;

    /// <summary>
    /// Checks the frame that triggered type initialization and classifies it. Its declaring type
    /// may be RuntimeMethodHandle, missing (with or without a trusted caller further up), or any
    /// other type. Each case sets a flag and XORs a different value into the amount added to
    /// seedAccumulator, so the seed in Decode depends on how the type was first reached.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static StringResolver()
    {
        int num = 1118863781;
        int num2 = num ^ -1602287356;
        cache = new System.Collections.Concurrent.ConcurrentDictionary<int, string>();
        int skipFrames = 2;
        System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace(skipFrames, false);
        skipFrames -= 2;
        // StackTrace(2) already skips two frames, so index 0 is that frame. When it is missing, a
        // full trace is taken and index 1 is used instead.
        var frame = stackTrace.GetFrame(skipFrames);
        int num3 = skipFrames;
        if (frame == null)
        {
            stackTrace = new System.Diagnostics.StackTrace();
            num3 = 1;
            frame = stackTrace.GetFrame(num3);
        }
        int num4 = -~-~-~~-~(-1041931665 - num - num2) ^ (~-(-~~-~-~-~((1220974802 ^ num) + num2)));
        var methodBase = frame?.GetMethod();
        if (frame != null)
        {
            num4 ^= -~~-(-~-~~-~(1379535430 - num ^ num2));
        }
        var item = methodBase?.DeclaringType;
        if (item == typeof(System.RuntimeMethodHandle))
        {
            num4 ^= (1602288419 ^ num) + num2 + skipFrames;
            flags |= ResolveFlags.RuntimeMethodHandle;
        }
        else if (item == null)
        {
            if (IsTrustedCaller(stackTrace, num3))
            {
                flags |= ResolveFlags.KnownStack;
                num4 ^= (~-(-~~-~-~(629124191 - num - num2))) - skipFrames;
            }
            else
            {
                flags = ResolveFlags.NullType | flags;
                num4 ^= -~-~~-(-~~-~((num ^ 1604282124) + num2));
            }
        }
        else
        {
            flags |= ResolveFlags.KnownStack;
            num4 ^= (~-~-(-~~-~(-1608603371 + num - num2))) - skipFrames;
        }
        seedAccumulator += num4;
    }

    /// <summary>
    /// The cache is read without the lock, which the concurrent dictionary allows. Only a miss pays
    /// for Decode.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal static string Resolve(int id)
    {
        string value;
        if (cache.TryGetValue(id, out value))
        {
            return value;
        }

        return Decode(id, true);
    }

    /// <summary>
    /// Finds and decodes the entry for id, following redirects. It caches the result unless
    /// cacheResult is false or the entry's no-cache flag is set. Stream work runs under the lock
    /// because the shared reader is first positioned and then read; the work after the lock uses
    /// only locals.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static string Decode(int id, bool cacheResult)
    {
        int e = 1977827480;
        int x = -1581346252 + e;
        string result = null;
        int seed = 0;
        int length = 0;
        int flagsWord = 0;
        int marker = 0;
        int stateSnapshot = 0;
        int opcode = 0;
        byte[] data = null;
        byte[] table = null;
        byte[] token = null;

        // The loop repeats only while an entry redirects to another id, and each new id is looked
        // up in the cache before anything is read.
        while (true)
        {
            bool redirected = false;
            lock (cache)
            {
                // On first use, or on the first use after the stream was closed, this branch opens
                // the resource, computes the seed and stores it in streamKey.
                if (reader == null)
                {
                    Assembly executingAssembly = Assembly.GetExecutingAssembly();
                    state |= e ^ 1650065622 ^ x;

                    // The resource name is assembled from bytes of computed integers, taken in the
                    // order shown.
                    StringBuilder nameBuilder = new StringBuilder();
                    int part = -405514327 - e - x;
                    nameBuilder.Append((char)(byte)(part >> 8)).Append((char)(byte)(part >> 16)).Append((char)(byte)part).Append((char)(byte)(part >> 24));
                    part = 410516993 ^ e ^ x;
                    nameBuilder.Append((char)(byte)(part >> 16)).Append((char)(byte)(part >> 24)).Append((char)(byte)(part >> 8)).Append((char)(byte)part);
                    part = -1915516757 - e - x;
                    nameBuilder.Append((char)(byte)(part >> 16)).Append((char)(byte)(part >> 8)).Append((char)(byte)part);
                    // GetManifestResourceStream returns null when no resource matches the name:
                    // then there is no text to give.
                    Stream resourceStream = executingAssembly.GetManifestResourceStream(nameBuilder.ToString());
                    if (resourceStream == null)
                    {
                        return null;
                    }

                    // Repeats the caller check from the static constructor, but mixes the outcome
                    // into state rather than the seed.
                    int skipFrames = 2;
                    StackTrace trace = new StackTrace(skipFrames, false);
                    state ^= (e ^ -1648556318) + x | skipFrames;
                    skipFrames -= 2;
                    StackFrame frame = trace.GetFrame(skipFrames);
                    int frameIndex = skipFrames;
                    if (frame == null)
                    {
                        trace = new StackTrace();
                        frameIndex = 1;
                        frame = trace.GetFrame(frameIndex);
                    }
                    MethodBase method = frame?.GetMethod();
                    state ^= skipFrames + (-1920658460 - e - x);
                    Type declaringType = method?.DeclaringType;
                    if (frame == null)
                    {
                        state ^= 1920877903 + e + x;
                    }
                    bool suspicious = declaringType == typeof(RuntimeMethodHandle);
                    state ^= -1920658684 - e ^ x;
                    if (!suspicious)
                    {
                        suspicious = declaringType == null;
                        if (suspicious)
                        {
                            if (IsTrustedCaller(trace, frameIndex))
                            {
                                suspicious = false;
                            }
                            else
                            {
                                state ^= -1581126969 + e - x;
                            }
                        }
                    }
                    if (suspicious == (trace != null))
                    {
                        state ^= 32;
                    }
                    state ^= (-1648556542 ^ e) + x | skipFrames + 1;

                    reader = new BinaryStreamReader(resourceStream);
                    // The unmasked first header word is the shared key table's length. Zero means
                    // entries carry their own tables, and the next word gives their size.
                    short tableLength = (short)(reader.ReadInt16() ^ (short)(-~-~~-(-~-~~(-1581355968 + e ^ x))));
                    if (tableLength == 0)
                    {
                        keyTableLength = (short)(reader.ReadInt16() ^ (short)(-~-~~-(-~~(-1920678647 - e - x))));
                    }
                    else
                    {
                        keyTable = reader.ReadBytes(tableLength);
                    }

                    publicKeyToken = GetPublicKeyToken(GetAssemblyName(executingAssembly));
                    // The seed combines the static constructor's value, a timestamp from
                    // TimestampSource.pmg, and a term from the cursor walk below. seedAccumulator
                    // is zeroed so it is folded in only once.
                    seed = seedAccumulator;
                    seed ^= e ^ 1748502083 ^ x;
                    seedAccumulator = 0;
                    long timestamp = TimestampSource.pmg();
                    seed ^= (int)(uint)timestamp;
                    seed ^= e + 115854302 - x;

                    int mixed = seed ^ 978520277 - e + x;
                    int step = e + -1581346135 - x;
                    ItemSource.ItemSourceCursor cursor = new ItemSource.ItemSourceCursor(1581346250 - e | x);
                    cursor.pnh = mixed;
                    IValueSource<int> values = ((ITypedEnumerable<int>)cursor).GetEnumerator();
                    // Each cursor value changes mixed and step, so head depends on the whole
                    // sequence. The finally block resets the enumerator even if a read throws.
                    try
                    {
                        while (values.IsValid())
                        {
                            int value = values.GetValue();
                            mixed ^= value - step;
                            step -= 3 + mixed >> 8;
                        }
                    }
                    finally
                    {
                        if (values != null)
                        {
                            values.Reset();
                        }
                    }

                    seed ^= -1580631194 + e - x + -~~-~-~-~-~(1581345950 - e ^ x);
                    int head = (e + -1581340959 - x) * mixed % (1609087929 - e + x);
                    seed ^= -~~-(-~~-~-~((1558925119 ^ e) - x));
                    seed = head + seed;
                    state = state & (-1908314538 - e ^ x) ^ 1920665376 + e + x;
                    streamKey = seed;
                    if (((int)flags & -~~-~-~-~(-1648529991 ^ e | x)) == 0)
                    {
                        state = -1581302290 + e - x;
                    }
                }
                else
                {
                    seed = streamKey;
                }

                // For one computed value of state, a fixed three-character string is returned
                // without reading any entry.
                if (state == (e ^ -1648519050) + x)
                {
                    char[] chars = new char[3];
                    chars[0] = (char)(-1581346308 + e ^ x);
                    chars[1] = '0';
                    chars[2] = (char)((e ^ 1648530364) - x);
                    return new string(chars);
                }

                // The id, mixed with the seed and fixed constants, gives the byte offset of its
                // entry in the resource.
                int position = id ^ -1379947832 + e + x ^ seed;
                position ^= -2082235291 - e ^ x;
                reader.GetStream().Position = position;
                if (keyTable != null)
                {
                    table = keyTable;
                }
                else
                {
                    // Without a shared table, the entry's own table comes first. When
                    // keyTableLength is -1, its size is stored masked by the position. Each table
                    // byte i is then XORed with byte i mod 4 of streamKey, lowest byte first; for
                    // example, i = 5 uses bits 8 to 15.
                    short count;
                    if (keyTableLength == -1)
                    {
                        count = (short)(reader.ReadInt16() ^ -1581377739 + e - x ^ position);
                    }
                    else
                    {
                        count = keyTableLength;
                    }

                    if (count == 0)
                    {
                        table = null;
                    }
                    else
                    {
                        table = reader.ReadBytes(count);
                        for (int i = 0; i != table.Length; i++)
                        {
                            table[i] ^= (byte)(streamKey >> ((i & 3) << 3));
                        }
                    }
                }

                // The unmasked length word either equals a redirect marker or holds the payload
                // length in its low bits and flag bits above them.
                length = reader.ReadInt32() ^ position ^ ~-(-~-~~-(-~~(-1033889067 - e + x))) ^ seed;
                if (length == (-1648530006 ^ e | x))
                {
                    // The four redirect bytes, ordered 2, 0, 3, 1 from low to high, are combined
                    // with the negated seed-derived value to give the next id.
                    byte[] redirect = reader.ReadBytes(4);
                    id = 1033889067 + e - x ^ seed;
                    id = (redirect[2] | redirect[3] << 16 | redirect[0] << 8 | redirect[1] << 24) ^ -id;
                    redirected = true;
                }
                else
                {
                    marker = -1919116574 - e ^ x;
                    stateSnapshot = state;
                    opcode = stateSnapshot - 12;
                    flagsWord = length;
                    length &= -2105873253 + e + x;
                    data = reader.ReadBytes(length);
                    token = publicKeyToken;
                }
            }

            if (!redirected)
            {
                break;
            }

            if (cache.TryGetValue(id, out result))
            {
                return result;
            }
        }

        // The three flags come from the high bits of the length word saved in flagsWord.
        bool isAnsi = (flagsWord & (574788180 ^ e) - x) != 0;
        bool isCompressed = (flagsWord & e + -1837437796 + x) != 0;
        bool noCache = (flagsWord & (e ^ -498953644 ^ x)) != 0;

        byte[] msg = data;
        byte[] keys = table;
        // This step needs a key table of at least three bytes. A generator seeded from table bytes
        // 0 and 2 and the first chaining byte advances at each even index. Its low 8 bits mask
        // that byte and its high 8 bits mask the next odd byte. Each byte is also XORed with table
        // byte 1 and with the previous encoded byte plus 3.
        ushort pending = 0;
        byte keyByte = keys[1];
        int msgLength = msg.Length;
        // The chaining byte before the first byte comes from the payload length and table byte 1.
        // For example, length 5 and byte value 2 give 16 ^ 9 = 25.
        byte previous = (byte)(11 + msgLength ^ 7 + keyByte);
        uint accumulator = (keys[0] | (uint)keys[2] << 8) + ((uint)previous << 3);
        for (int i = 0; i < msgLength; i++)
        {
            if ((i & 1) == 0)
            {
                accumulator = accumulator * (uint)(-1920444575 - e - x) + (uint)((e ^ -1654158481) + x);
                pending = (ushort)(accumulator >> 16);
            }

            byte low = (byte)pending;
            pending >>= 8;
            byte raw = msg[i];
            msg[i] = (byte)(raw ^ keyByte ^ previous + 3 ^ low);
            previous = raw;
        }
        data = msg;

        // A second mask cycles through the eight token bytes, each rotated left by 3 bits; for
        // example, 0x81 becomes 0x0C. Whether it runs depends on whether a token exists and
        // whether the state snapshot matches marker.
        if ((token != null) != (stateSnapshot != marker))
        {
            for (int i = 0; i < length; i++)
            {
                byte mask = token[7 & i];
                mask = (byte)(mask << 3 | mask >> 5);
                data[i] = (byte)(data[i] ^ mask);
            }
        }

        int size;
        byte[] plain;
        if (!isCompressed)
        {
            size = length;
            plain = data;
        }
        else
        {
            // A compressed payload starts with its decoded size, whose bytes are ordered 2, 3, 0,
            // 1 from low to high; for example, 00 00 10 00 gives 16. Decompress reads from offset
            // 4.
            size = data[2] | data[0] << 16 | data[3] << 8 | data[1] << 24;
            plain = new byte[size];
            Decompress(data, 4, plain);
        }

        // ANSI text widens each byte to a char. Otherwise byte pairs are read little-endian as
        // UTF-16 units, so 0x48 0x00 gives U+0048.
        if (isAnsi && opcode == marker - 12)
        {
            char[] chars = new char[size];
            for (int i = 0; i < size; i++)
            {
                chars[i] = (char)plain[i];
            }

            result = new string(chars);
        }
        else
        {
            char[] decoded = new char[size / 2];
            int write = 0;
            for (int i = 0; i < size; i += 2)
            {
                decoded[write++] = (char)(plain[i] | plain[1 + i] << 8);
            }

            result = new string(decoded);
        }

        // If the adjusted opcode does not match the value derived from marker, the text is
        // replaced by a number built from length, id and opcode, formatted with a one-character
        // format string.
        opcode += (e + -1581346277 ^ x) + (opcode & 3) << 5;
        if (opcode != marker - 12 + ((e ^ -1648530133) + x + (marker - 12 & 3) << 5))
        {
            int fallback = length + id ^ (-1919755956 - e ^ x) ^ opcode & (-1648528679 ^ e) + x;
            StringBuilder formatBuilder = new StringBuilder();
            int formatChar = -1581346308 + e ^ x;
            formatBuilder.Append((char)(byte)formatChar);
            result = fallback.ToString(formatBuilder.ToString());
        }

        // Interning makes equal results share one instance. The result is cached under the last id
        // looked up, which is the target id after a redirect. Once the cache reaches a computed
        // count, the stream, the shared table and the token are released under the lock; a later
        // miss opens the resource again.
        if (!noCache & cacheResult)
        {
            result = string.Intern(result);
            cache[id] = result;
            if (cache.Count == -1920654845 - e - x)
            {
                lock (cache)
                {
                    if (reader != null)
                    {
                        reader.CloseStream();
                        reader = null;
                        keyTable = null;
                        publicKeyToken = null;
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Falls back to parsing FullName when GetName throws.
    /// </summary>
    private static System.Reflection.AssemblyName GetAssemblyName(System.Reflection.Assembly a)
    {
        try
        {
            return a.GetName();
        }
        catch
        {
            return new System.Reflection.AssemblyName(a.FullName);
        }
    }

    /// <summary>
    /// Returns null for both a missing token and an empty one, so callers only need to test for
    /// null.
    /// </summary>
    private static byte[] GetPublicKeyToken(System.Reflection.AssemblyName a)
    {
        byte[] publicKeyToken = a.GetPublicKeyToken();
        if (publicKeyToken != null && publicKeyToken.Length == 0)
        {
            publicKeyToken = null;
        }

        return publicKeyToken;
    }

    /// <summary>
    /// Returns true when the frame just above the given index comes from an assembly whose
    /// eight-byte token starts and ends with fixed values. It also returns true when any later
    /// frame comes from this assembly, and false once the frames run out.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static bool IsTrustedCaller(System.Diagnostics.StackTrace st, int skipFrames)
    {
        skipFrames++;
        System.Diagnostics.StackFrame sf = st.GetFrame(skipFrames);
        System.Reflection.Assembly assembly = sf?.GetMethod()?.DeclaringType?.Assembly;
        if (assembly != null)
        {
            AssemblyName name = GetAssemblyName(assembly);
            byte[] token = GetPublicKeyToken(name);
            if (token != null && token.Length == 8 && token[0] == 183 && token[7] == 137)
            {
                return true;
            }
        }

        while (true)
        {
            sf = st.GetFrame(++skipFrames);
            if (sf != null)
            {
                assembly = sf.GetMethod()?.DeclaringType?.Assembly;
                if (!(assembly != null) || !(assembly == typeof(StringResolver).Assembly))
                {
                    continue;
                }

                return true;
            }

            break;
        }

        return false;
    }

    /// <summary>
    /// Expands back-references into dst until dst is full. Each control byte flags the next eight
    /// items, lowest bit first. A clear bit copies one literal byte; a set bit reads two bytes
    /// holding a length (the first byte's top six bits plus 3) and a 10-bit distance. For example,
    /// 0x0C 0x05 copies 6 bytes starting 5 back, and an overlapping copy repeats them. A distance
    /// before dst's start ends decoding.
    /// </summary>
    private static void Decompress(byte[] src, int sp, byte[] dst)
    {
        int dp = 0;
        int num = 128;
        int dst2 = 0;
        int num2 = dst.Length;
        while (dp < num2)
        {
            // num starts at 128, so the first shift reaches 256 and loads a control byte.
            if ((num <<= 1) == 256)
            {
                num = 1;
                dst2 = src[sp++];
            }

            if ((dst2 & num) != 0)
            {
                int num3 = (src[sp] >> 2) + 3;
                int num4 = ((src[sp] << 8) | src[sp + 1]) & 0x3FF;
                sp += 2;
                int num5 = dp - num4;
                if (num5 < 0)
                {
                    return;
                }

                while (--num3 >= 0 && dp < num2)
                {
                    dst[dp++] = dst[num5++];
                }
            }
            else
            {
                dst[dp++] = src[sp++];
            }
        }
    }

    private sealed class BinaryStreamReader
    {
        private System.IO.Stream stream;

        private byte[] buffer;

        public BinaryStreamReader(System.IO.Stream ms)
        {
            stream = ms;
            buffer = new byte[4];
        }

        public System.IO.Stream GetStream()
        {
            return stream;
        }

        /// <summary>
        /// Little-endian, so the bytes 0x34 0x12 give 0x1234.
        /// </summary>
        public short ReadInt16()
        {
            FillBuffer(2);
            return (short)(buffer[0] | (buffer[1] << 8));
        }

        public int ReadInt32()
        {
            FillBuffer(4);
            return ((int)buffer[0]) | (buffer[1] << 8) | (buffer[2] << 16) | (buffer[3] << 24);
        }

        private static void ThrowEndOfStream()
        {
            throw new System.IO.EndOfStreamException();
        }

        /// <summary>
        /// Loops until ccc bytes are in the buffer, because Read may return fewer. If the stream
        /// ends first, it throws EndOfStreamException.
        /// </summary>
        private void FillBuffer(int ccc)
        {
            int num = 0;
            int num2 = 0;
            if (ccc == 1)
            {
                num2 = stream.ReadByte();
                if (num2 == -1)
                {
                    ThrowEndOfStream();
                }

                buffer[0] = (byte)num2;
            }
            else
            {
                do
                {
                    num2 = stream.Read(buffer, num, ccc - num);
                    if (num2 == 0)
                    {
                        ThrowEndOfStream();
                    }

                    num += num2;
                }
                while (num < ccc);
            }
        }

        /// <summary>
        /// Clears the stream and buffer fields, so the reader cannot be reused after closing.
        /// </summary>
        public void CloseStream()
        {
            var dispose = stream;
            stream = null;
            dispose?.Close();
            buffer = null;
        }

        /// <summary>
        /// Reads until count bytes arrive or the stream ends. A short read returns a trimmed array
        /// instead of throwing; a negative count throws.
        /// </summary>
        public byte[] ReadBytes(int count)
        {
            if (count < 0)
            {
                throw new System.ArgumentOutOfRangeException();
            }

            byte[] buf = new byte[count];
            int num = 0;
            do
            {
                int num2 = stream.Read(buf, num, count);
                if (num2 == 0)
                {
                    break;
                }
                num += num2;
                count -= num2;
            }
            while (count > 0);
            if (num != buf.Length)
            {
                byte[] array = new byte[num];
                System.Buffer.BlockCopy(buf, 0, array, 0, num);
                buf = array;
            }

            return buf;
        }
    }
}
