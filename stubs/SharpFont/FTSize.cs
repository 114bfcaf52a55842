// Stand-in for SharpFont (a FreeType binding): the face's active size and its scaled metrics.
using System;
using System.Runtime.InteropServices;

namespace SharpFont
{
    public sealed class FTSize
    {
        private readonly IntPtr reference;

        internal FTSize(IntPtr reference)
        {
            this.reference = reference;
        }

        public SizeMetrics Metrics => new SizeMetrics(Marshal.PtrToStructure<SizeRec>(reference));
    }

    public sealed class SizeMetrics
    {
        private readonly SizeRec rec;

        internal SizeMetrics(SizeRec rec)
        {
            this.rec = rec;
        }

        public Fixed26Dot6 Ascender => Fixed26Dot6.FromRawValue((int)rec.ascender.ToInt64());

        public Fixed26Dot6 Height => Fixed26Dot6.FromRawValue((int)rec.height.ToInt64());
    }
}
