// Stand-in for SharpFont (a FreeType binding): a 2x2 transform in 16.16 fixed point (65536 is 1.0).
using System;

namespace SharpFont
{
    public struct FTMatrix
    {
        private readonly int xx, xy, yx, yy;

        public FTMatrix(int xx, int xy, int yx, int yy)
        {
            this.xx = xx;
            this.xy = xy;
            this.yx = yx;
            this.yy = yy;
        }

        internal MatrixRec ToRec() => new MatrixRec { xx = new IntPtr(xx), xy = new IntPtr(xy), yx = new IntPtr(yx), yy = new IntPtr(yy) };
    }
}
