using System.Collections.Generic;
using System.IO;

internal sealed partial class PredictorEncoder
{
    #region Chunks

    /// <summary>
    /// Binary writer of a single chunk.
    /// </summary>
    public sealed class ChunkWriter
    {
        /// <summary>
        /// Writer over the chunk stream.
        /// </summary>
        public BinaryWriter Writer;

        /// <summary>
        /// Kind of the chunk data.
        /// </summary>
        public PredictorEncoder.PredictorKind Kind;

        /// <summary>
        /// Current position of the chunk stream.
        /// </summary>
        public int GetPosition()
        {
            // The int cast assumes a chunk stays below 2 GB, which the 700,000,000-byte split is
            // meant to ensure.
            return (int)this.Writer.BaseStream.Position;
        }

        /// <summary>
        /// Length of the chunk stream.
        /// </summary>
        public int GetLength()
        {
            // Length counts every byte written, which can differ from Position after a seek.
            return (int)this.Writer.BaseStream.Length;
        }

        /// <summary>
        /// Closes and disposes the writer.
        /// </summary>
        public void CloseWriter()
        {
            // Closing the writer also closes the underlying MemoryStream, so its buffer must not
            // be used afterwards.
            this.Writer.Close();
            this.Writer.Dispose();
        }
    }

    /// <summary>
    /// Output chunk set
    /// </summary>
    public sealed class ChunkSet : System.IDisposable
    {
        /// <summary>
        /// This chunk set collection.
        /// </summary>
        public List<PredictorEncoder.ChunkWriter> Chunks = new List<PredictorEncoder.ChunkWriter>();

        /// <summary>
        /// Creates one chunk for each given kind.
        /// </summary>
        /// <param name="bufferTypes">Chunk kinds</param>
        public ChunkSet(List<PredictorEncoder.PredictorKind> bufferTypes)
        {
            // One chunk is created per listed kind, in order, so chunk indices match list
            // positions. Duplicate kinds give separate chunks.
            foreach (var bufferType in bufferTypes) {
                this.Chunks.Add(
                    new PredictorEncoder.ChunkWriter()
                    {
                        Kind = bufferType,
                        Writer = new BinaryWriter(new MemoryStream()),
                    });
            }
        }

        /// <summary>
        /// Creates the default chunks, or a single untyped chunk.
        /// </summary>
        /// <param name="isPurePath">Whether to create the default chunks</param>
        public ChunkSet(bool isPurePath)
        {
            // The three default chunks are Int16, Int32 and UInt16N, at indices 0, 1 and 2.
            if (isPurePath) {
                this.Chunks.Add(new PredictorEncoder.ChunkWriter()
                {
                    Kind = PredictorKind.Int16,

                    // Stream buffer type
                    Writer = new BinaryWriter(new MemoryStream()),
                });
                this.Chunks.Add(new PredictorEncoder.ChunkWriter()
                {
                    Kind = PredictorKind.Int32,

                    // Stream buffer type
                    Writer = new BinaryWriter(new MemoryStream()),
                });
                this.Chunks.Add(new PredictorEncoder.ChunkWriter()
                {
                    Kind = PredictorKind.UInt16N,

                    // Stream buffer type
                    Writer = new BinaryWriter(new MemoryStream()),
                });
                return;
            }

            // The kind stays at its default value, so FindChunkIndex treats this chunk as the
            // fallback for any kind.
            this.Chunks.Add(new PredictorEncoder.ChunkWriter()
            {
                Writer = new BinaryWriter(new MemoryStream()),
            });
        }

        /// <summary>
        /// Gets the chunk at the given index.
        /// </summary>
        public PredictorEncoder.ChunkWriter GetChunk(int index)
        {
            return this.Chunks[index];
        }

        /// <summary>
        /// Closes all chunk writers and clears the set.
        /// </summary>
        public void Dispose()
        {
            // Chunks whose writers were already closed are closed again here.
            foreach (var chunk in this.Chunks) {
                chunk.CloseWriter();
            }
            this.Chunks.Clear();
        }

        /// <summary>
        /// Determine chunk index in this collection corresponding
        /// to required data type
        /// </summary>
        /// <param name="type">Chunk kind</param>
        /// <returns>Integer index</returns>
        public int FindChunkIndex(PredictorKind type)
        {
            var instance = this;
            {
                // Iterate through chunk set
                int bufferIndex = instance.Chunks.Count - 1;
                // The search runs backwards so the newest chunk of a kind, which is the one added
                // after a split, is found first.
                while (bufferIndex > -1) {
                    if (instance.Chunks[bufferIndex].Kind == type) {
                        return bufferIndex;
                    }

                    --bufferIndex;
                }

                // Look for an untyped chunk
                bufferIndex = instance.Chunks.Count - 1;
                while (bufferIndex > -1) {
                    // Falls back to an untyped chunk when no chunk has the requested kind.
                    if (instance.Chunks[bufferIndex].Kind == default(PredictorKind)) {
                        return bufferIndex;
                    }

                    --bufferIndex;
                }
            }

            // Otherwise give back the last index
            return instance.Chunks.Count - 1;
        }

        /// <summary>
        /// Determine chunk index corresponding to required data type,
        /// adding a new chunk when the found one would grow too large
        /// </summary>
        /// <param name="headSize">Size of the data to add</param>
        /// <param name="dataType">Chunk kind</param>
        /// <returns>Integer index</returns>
        public int GetOrAddChunk(int headSize, PredictorEncoder.PredictorKind dataType)
        {
            int item = this.FindChunkIndex(dataType);

            // The limit is 700,000,000 bytes. The new chunk takes the found chunk's kind, which
            // for an untyped fallback is the default kind and not dataType.
            if ((this.Chunks[item].GetLength() + headSize) > 700000000) {
                // Create new element and return index
                this.Chunks.Add(new PredictorEncoder.ChunkWriter()
                {
                    Writer = new BinaryWriter(new MemoryStream()),
                    Kind = this.Chunks[item].Kind,
                });

                // Return index
                return this.Chunks.Count - 1;
            }

            return item;
        }
    }
    #endregion
}
