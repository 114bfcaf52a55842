/*
 * Encodes integer sample arrays into chunk streams and describes them in XML, then rewrites each
 * chunk's bytes in place so that neighbouring values become small differences. WriteSamples picks
 * a chunk through GetOrAddChunk, writes an XML record whose ID is built from the chunk index and
 * the byte offset the samples start at, then appends the raw values. WritePredictedChunks later
 * emits one element per chunk and, by chunk kind, splits multi-byte values into planes and
 * delta-encodes the buffer. Because that rewrite works directly on each stream's buffer, samples
 * appended to a chunk afterwards would sit next to transformed bytes. Small helpers format points
 * and vectors with the invariant number format and read XML attributes with fallbacks.
 */
using System;
using System.Globalization;
using System.Xml;

internal sealed partial class PredictorEncoder
{
    /// <summary>
    /// Number format used for point coordinates.
    /// </summary>
    public static NumberFormatInfo InvariantNumberFormat = new CultureInfo(StringResolver.Resolve(539582181), false).NumberFormat;

    #region Chunks

    /// <summary>
    /// Writes one element per chunk, reordering and delta-encoding each chunk buffer in place.
    /// </summary>
    /// <param name="xmlWriter">XML writer.</param>
    /// <param name="buffers">Chunk set.</param>
    public static void WritePredictedChunks(
        XmlWriter xmlWriter, PredictorEncoder.ChunkSet buffers)
    {
        // Iterate buffers
        for (int i = 0; i < buffers.Chunks.Count; i++) {
            // Write chunk
            xmlWriter.WriteStartElement(StringResolver.Resolve(539536005));
            {
                // Set element attributes
                xmlWriter.WriteAttributeString(
                    StringResolver.Resolve(539536120),
                    StringResolver.Resolve(539536109) + i.ToString(StringResolver.Resolve(539536096)));

                // Flush stream
                buffers.GetChunk(i).Writer.Flush();

                // Float32 chunks are split into four byte planes, all first bytes, then all second
                // bytes, and so on. With 8 bytes a0 a1 a2 a3 b0 b1 b2 b3, the buffer becomes a0 b0
                // a1 b1 a2 b2 a3 b3. The loop reads j+3, so the chunk length has to be a multiple
                // of four.
                if (buffers.GetChunk(i).Kind == PredictorEncoder.PredictorKind.Float32) {
                    // 4-byte values
                    var int32Count = buffers.GetChunk(i).GetLength();
                    // GetBuffer hands back the stream's own backing array, so every change below
                    // lands in the chunk itself. The array can be longer than the stream length,
                    // and only the first int32Count bytes are touched.
                    var int32Array = ((System.IO.MemoryStream)buffers.GetChunk(i).Writer.BaseStream).GetBuffer();

                    // Set attributes
                    xmlWriter.WriteAttributeString(
                        StringResolver.Resolve(539547602), StringResolver.Resolve(539584584));

                    // Reorganize array
                    byte[] reorderedInt32Array = new byte[int32Count];
                    // A copy is needed because the planes are written into the same array they are
                    // read from, which would overwrite bytes not yet moved.
                    System.Buffer.BlockCopy(int32Array, 0, reorderedInt32Array, 0, int32Count);
                    for (int j = 0; j < int32Count; j += 4) {
                        int32Array[j / 4] = reorderedInt32Array[j];
                        int32Array[(((j / 4) + (int32Count / 4)))] = reorderedInt32Array[j + 1];
                        int32Array[(((j / 4) + ((int32Count / 4) * 2)))] = reorderedInt32Array[j + 2];
                        int32Array[(((j / 4) + ((int32Count / 4) * 3)))] = reorderedInt32Array[j + 3];
                    }
                    xmlWriter.WriteAttributeString(StringResolver.Resolve(539547454), StringResolver.Resolve(539584584));
                    // Runs from the end to the start so each byte subtracts its original
                    // predecessor rather than an already encoded one. Bytes 10, 13, 12 become 10,
                    // 3, 255, since 12 - 13 wraps through the byte cast. The first byte is kept as
                    // is.
                    for (int j = int32Count - 1; j > 0; j--) {
                        // Delta-encode
                        int32Array[j] = unchecked((byte)(int32Array[j] - int32Array[j - 1]));
                    }
                }
                else if (buffers.GetChunk(i).Kind == PredictorEncoder.PredictorKind.Float64) {
                    // 8-byte values
                    var int64Count = buffers.GetChunk(i).GetLength();
                    // Same treatment as the Float32 case, but with 8-byte values split into eight
                    // planes. The chunk length has to be a multiple of eight.
                    var int64Array = ((System.IO.MemoryStream)buffers.GetChunk(i).Writer.BaseStream).GetBuffer();

                    // Set attributes
                    xmlWriter.WriteAttributeString(StringResolver.Resolve(539547441), StringResolver.Resolve(539584584));

                    // Reorganize array
                    byte[] reorderedInt64Array = new byte[int64Count];
                    // The copy keeps the source intact while the planes are written over the live
                    // buffer.
                    System.Buffer.BlockCopy(int64Array, 0, reorderedInt64Array, 0, int64Count);
                    for (int j = 0; j < int64Count; j += 8) {
                        int64Array[j / 8] = reorderedInt64Array[j];
                        int64Array[(((j / 8) + (int64Count / 8)))] = reorderedInt64Array[j + 1];
                        int64Array[(((j / 8) + ((int64Count / 8) * 2)))] = reorderedInt64Array[j + 2];
                        int64Array[(((j / 8) + ((int64Count / 8) * 3)))] = reorderedInt64Array[j + 3];
                        int64Array[(((j / 8) + ((int64Count / 8) * 4)))] = reorderedInt64Array[j + 4];
                        int64Array[(((j / 8) + ((int64Count / 8) * 5)))] = reorderedInt64Array[j + 5];
                        int64Array[(((j / 8) + ((int64Count / 8) * 6)))] = reorderedInt64Array[j + 6];
                        int64Array[(((j / 8) + ((int64Count / 8) * 7)))] = reorderedInt64Array[j + 7];
                    }
                    xmlWriter.WriteAttributeString(StringResolver.Resolve(539547454), StringResolver.Resolve(539584584));
                    // Backward byte delta, wrapping modulo 256 like the Float32 case.
                    for (int j = int64Count - 1; j > 0; j--) {
                        // Delta-encode
                        int64Array[j] = unchecked((byte)(int64Array[j] - int64Array[j - 1]));
                    }
                }
                else if (buffers.GetChunk(i).Kind == PredictorEncoder.PredictorKind.Int16
                    || buffers.GetChunk(i).Kind == PredictorEncoder.PredictorKind.UInt16N
                    || buffers.GetChunk(i).Kind == PredictorEncoder.PredictorKind.UInt16) {
                    // 16-bit integer vector
                    var count = buffers.GetChunk(i).GetLength() / 2;
                    // BufferView places Bytes, Shorts and Ints at the same offset, so storing the
                    // byte buffer and reading Shorts gives the same memory indexed two bytes per
                    // element. Loops are bounded by count, taken from the stream length.
                    var arrays = new PredictorEncoder.BufferView();
                    arrays.Bytes = ((System.IO.MemoryStream)buffers.GetChunk(i).Writer.BaseStream).GetBuffer();
                    var array = arrays.Shorts;

                    // UInt16N values are regrouped in fours into four planes. With count 8 and
                    // shorts a0..a3 b0..b3, the result is a0 b0 a1 b1 a2 b2 a3 b3.
                    if (buffers.GetChunk(i).Kind == PredictorEncoder.PredictorKind.UInt16N) {
                        xmlWriter.WriteAttributeString(
                            StringResolver.Resolve(539536087), StringResolver.Resolve(539584584));

                        // Copy array
                        short[] normalizedArray = new short[count];
                        // BlockCopy counts bytes, hence count * 2 for count 16-bit values.
                        System.Buffer.BlockCopy(array, 0, normalizedArray, 0, count * 2);

                        // Reorganize array
                        for (int j = 0; j < count; j += 4) {
                            array[j / 4] = normalizedArray[j];
                            array[(((j / 4) + (count / 4)))] = normalizedArray[j + 1];
                            array[(((j / 4) + ((count / 4) * 2)))] = normalizedArray[j + 2];
                            array[(((j / 4) + ((count / 4) * 3)))] = normalizedArray[j + 3];
                        }
                    }
                    else if (buffers.GetChunk(i).Kind == PredictorEncoder.PredictorKind.UInt16) {
                        // UInt16 values are regrouped in threes. With count 6 and x0 y0 z0 x1 y1
                        // z1, the result is x0 x1 y0 y1 z0 z1. Int16 chunks skip regrouping and go
                        // straight to the delta step.
                        xmlWriter.WriteAttributeString(
                            StringResolver.Resolve(539547421), StringResolver.Resolve(539584584));

                        // Reorganize array
                        short[] targetArray = new short[count];
                        System.Buffer.BlockCopy(array, 0, targetArray, 0, count * 2);
                        for (int j = 0; j < count; j += 3) {
                            array[j / 3] = targetArray[j];
                            array[(((j / 3) + (count / 3)))] = targetArray[j + 1];
                            array[(((j / 3) + ((count / 3) * 2)))] = targetArray[j + 2];
                        }
                    }

                    // Delta encode array
                    xmlWriter.WriteAttributeString(StringResolver.Resolve(539536066), StringResolver.Resolve(539584584));
                    // Backward delta on 16-bit elements, shared by all three 16-bit kinds. The
                    // compound subtraction converts back to short, so 5 followed by 3 gives 5, -2,
                    // and results outside the short range wrap.
                    for (int j = count - 1; j > 0; j--) {
                        array[j] -= array[j - 1];
                    }
                }
                else if (buffers.GetChunk(i).Kind == PredictorEncoder.PredictorKind.UInt8) {
                    // 8-bit integer
                    int count = buffers.GetChunk(i).GetLength();
                    // UInt8 chunks are not regrouped. Only the byte delta below is applied, with
                    // byte arithmetic wrapping so 7 after 9 stores 254.
                    var array = ((System.IO.MemoryStream)buffers.GetChunk(i).Writer.BaseStream).GetBuffer();

                    // Delta encode array
                    xmlWriter.WriteAttributeString(StringResolver.Resolve(539547454), StringResolver.Resolve(539584584));
                    for (int j = count - 1; j > 0; j--) {
                        array[j] -= array[j - 1];
                    }
                }
                else if (buffers.GetChunk(i).Kind == PredictorEncoder.PredictorKind.Int32) {
                    // 32-bit integer array
                    int count = buffers.GetChunk(i).GetLength() / 4;
                    // Same overlay as the 16-bit case, now viewing the bytes four at a time as
                    // ints.
                    var arrays = new PredictorEncoder.BufferView();
                    arrays.Bytes = ((System.IO.MemoryStream)buffers.GetChunk(i).Writer.BaseStream).GetBuffer();
                    var array = arrays.Ints;

                    // Write attribute
                    xmlWriter.WriteAttributeString(StringResolver.Resolve(539535924), StringResolver.Resolve(539584584));

                    // Delta encode array
                    for (int j = count - 1; j > 0; j--) {
                        // Backward 32-bit delta with no plane regrouping. Differences that exceed
                        // the int range wrap in the default unchecked context.
                        array[j] -= array[j - 1];
                    }
                }
            }
            // Each chunk's element carries only attributes, and all of them are written before it
            // is closed here.
            xmlWriter.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes the attributes of a chunk record and grows a large backing stream when needed.
    /// </summary>
    /// <param name="xmlWriter">XML writer</param>
    /// <param name="buffers">Chunk set</param>
    /// <param name="elementCount">Element count</param>
    /// <param name="semanticID">Semantic ID</param>
    /// <param name="bufferIndex">Chunk index</param>
    /// <param name="abcStride">Element stride</param>
    /// <returns>Record ID</returns>
    public static string WriteChunkRecord(
        XmlWriter xmlWriter, PredictorEncoder.ChunkSet buffers,
        int elementCount, string semanticID, int bufferIndex, int abcStride)
    {
        // Holds the chunk's MemoryStream only when the growth branch below runs. It is not used
        // after that.
        System.IO.MemoryStream ms = null;

        // Get stream position
        long streamLengthPreFlush = buffers.GetChunk(bufferIndex).GetPosition();
        // Growth is considered only once the chunk passes 700,000,000 bytes. The capacity becomes
        // 110% of the space needed, capped at 2147483591 and never lower than now. Example: length
        // 800,000,000, stride 12 and 10,000,000 elements need 920,000,000, so the capacity becomes
        // 1,012,000,000.
        if (streamLengthPreFlush > 700000000) {
            // Check if binary writer is backed by a MemoryStream
            if (buffers.GetChunk(bufferIndex).Writer.BaseStream is System.IO.MemoryStream) {
                // Get writer handle and ensure space for potential new data
                var writerMem = buffers.GetChunk(bufferIndex).Writer.BaseStream as System.IO.MemoryStream;
                ms = writerMem;

                // Check if there is enough space
                if (ms.Length + (abcStride * elementCount) > ms.Capacity) {
                    // Expand capacity by 10%
                    var newCapacity = Math.Max(
                        ms.Capacity, (int)Math.Min(2147483591L,
                        (ms.Length + (abcStride * elementCount)) * 11 / 10));

                    // Setting Capacity reallocates the backing array once, ahead of the writes,
                    // instead of letting the stream grow during them.
                    ms.Capacity = newCapacity;
                }
            }
        }

        // Write element
        string localID = (bufferIndex > 0) ?
            bufferIndex.ToString() + StringResolver.Resolve(539577275) + streamLengthPreFlush.ToString() : streamLengthPreFlush.ToString();
        // The ID is the byte offset before any new data, prefixed by the chunk index and a
        // resolved separator for chunks other than 0. Offset 4096 in chunk 0 gives "4096", and in
        // chunk 2 gives "2", the separator, then "4096".
        xmlWriter.WriteAttributeString(StringResolver.Resolve(539591526), localID);
        // The element count comes from the caller, not from the bytes actually written.
        xmlWriter.WriteAttributeString(StringResolver.Resolve(539536045), elementCount.ToString());
        xmlWriter.WriteAttributeString(StringResolver.Resolve(539587493), semanticID);

        // The caller returns this ID so the data can be found by chunk and offset.
        return localID;
    }

    /// <summary>
    /// Writes integer samples to a chunk and the chunk record.
    /// </summary>
    /// <param name="xmlWriter">XML writer</param>
    /// <param name="buffers">Chunk set</param>
    /// <param name="isInt16">Flag to write as 16-bit integer</param>
    /// <param name="int3s">Integer element array</param>
    /// <param name="lengthIsIncorrect">Flag to skip every fourth element</param>
    /// <param name="isUnsigned">Flag to write as unsigned integer</param>
    /// <returns>Record ID</returns>
    public static string WriteSamples(
        XmlWriter xmlWriter, PredictorEncoder.ChunkSet buffers, bool isInt16, int[] int3s,
        bool lengthIsIncorrect, bool isUnsigned)
    {
        // The semantic text is joined from a resolved prefix and two resolved parts chosen by
        // signedness and width.
        var extension = StringResolver.Resolve(539619973)
            + (isUnsigned ? StringResolver.Resolve(539620229) : StringResolver.Resolve(539536031))
            + (isInt16 ? StringResolver.Resolve(539536014) : StringResolver.Resolve(539536023));
        // When set, every fourth value is dropped, so 8 inputs give 6 written values.
        var length = lengthIsIncorrect ? int3s.Length / 4 * 3 : int3s.Length;
        var bufferType = (isInt16 ? PredictorEncoder.PredictorKind.Int16 : PredictorEncoder.PredictorKind.Int32);
        // Byte size of the values about to be written, 2 or 4 each. GetOrAddChunk uses it to start
        // a fresh chunk of the same kind when the found one would pass 700,000,000 bytes.
        var memSideLength = length * (isInt16 ? 2 : 4);
        // The record is written after choosing the chunk but before the values, so its offset
        // points at where these samples begin.
        var bufferIndex = buffers.GetOrAddChunk(memSideLength, bufferType);

        // Write chunk record
        var meshIndex = WriteChunkRecord(
            xmlWriter, buffers, length, extension, bufferIndex, 12);

        // Write buffer
        for (int i = 0; i < int3s.Length; i++) {
            // Skips indices 3, 7, 11 and so on, which matches the 3-in-4 count above.
            if (lengthIsIncorrect && ((i & 3) == 3)) {
                continue;
            }

            // The casts keep only the low bits of each int: (UInt16)70000 writes 4464 and
            // (Int16)40000 writes -25536. BinaryWriter stores all of these little-endian.
            if (isUnsigned) {
                if (isInt16) {
                    buffers.GetChunk(bufferIndex).Writer.Write((UInt16)int3s[i]);
                }
                else {
                    buffers.GetChunk(bufferIndex).Writer.Write((UInt32)int3s[i]);
                }
            }
            else {
                if (isInt16) {
                    buffers.GetChunk(bufferIndex).Writer.Write((Int16)int3s[i]);
                }
                else {
                    buffers.GetChunk(bufferIndex).Writer.Write((int3s[i]));
                }
            }
        }

        // Same ID that WriteChunkRecord wrote into the XML.
        return meshIndex;
    }

    /// <summary>
    /// Both coordinates use the invariant number format, so the decimal separator does not follow
    /// the machine's culture. They are joined by a resolved separator.
    /// </summary>
    public static string FormatPoint(Point2D pt)
    {
        return (
            pt.X.ToString(PredictorEncoder.InvariantNumberFormat) +
            StringResolver.Resolve(539593378) +
            pt.Y.ToString(PredictorEncoder.InvariantNumberFormat));
    }

    public static void WriteValueAttribute(
        XmlWriter xmlWriter, string attName, Point2D value)
    {
        // The attribute text is Point2D.ToString's output, not FormatPoint's.
        xmlWriter.WriteAttributeString(attName, value.ToString());
    }

    /// <summary>
    /// The caller's format string applies to all three components, which are joined by the same
    /// separator as FormatPoint.
    /// </summary>
    public static string FormatVector3(Vec3 vec, string format)
    {
        return (
            vec.X.ToString(format, PredictorEncoder.InvariantNumberFormat) +
            StringResolver.Resolve(539593378) +
            vec.Y.ToString(format, PredictorEncoder.InvariantNumberFormat) +
            StringResolver.Resolve(539593378) +
            vec.Z.ToString(format, PredictorEncoder.InvariantNumberFormat));
    }

    public static string GetAttributeValue(System.Xml.XmlNode node, string name)
    {
        // A missing attribute returns an empty string instead of null, so callers can parse the
        // result without a null check.
        if (node.Attributes[name] == null) {
            return string.Empty;
        }
        return node.Attributes[name].Value;
    }

    public static int GetIntAttribute(System.Xml.XmlNode node, string name)
    {
        int x;
        // Missing, empty or non-integer text gives 0. Under NumberStyles.Integer, "12" parses and
        // "1.5" does not.
        if (Int32.TryParse(PredictorEncoder.GetAttributeValue(node, name), System.Globalization.NumberStyles.Integer, Cultures.Invariant, out x)) {
            return x;
        }
        return 0;
    }

    public static bool GetBoolAttribute(System.Xml.XmlNode node, string name)
    {
        bool x;
        // Boolean.TryParse accepts "true" or "false" in any letter case. Anything else, including
        // a missing attribute, gives false.
        if (Boolean.TryParse(PredictorEncoder.GetAttributeValue(node, name), out x)) {
            return x;
        }
        return false;
    }

    public static string GetAttributeOrEmpty(System.Xml.XmlNode node, string name)
    {
        // An absent attribute already comes back as an empty string from GetAttributeValue.
        string str = PredictorEncoder.GetAttributeValue(node, name);
        string result = string.Empty;

        try {
            result = str;
        }
        catch (Exception) {
        }
        return result;
    }
    #endregion
}
