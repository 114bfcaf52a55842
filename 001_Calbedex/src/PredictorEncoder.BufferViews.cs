using System.Runtime.InteropServices;

internal sealed partial class PredictorEncoder
{
    #region Buffer views

    /// <summary>
    /// Helper structure to share common memory with multiple interpretations
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 2)]
    public sealed class BufferView
    {
        /// <summary>
        /// Bytes
        /// </summary>
        [FieldOffset(0)]
        public byte[] Bytes;

        /// <summary>
        /// Shorts
        /// </summary>
        [FieldOffset(0)]
        public short[] Shorts;

        /// <summary>
        /// Ints
        /// </summary>
        [FieldOffset(0)]
        public int[] Ints;
    }

    #endregion
}
