// Stand-in for SharpFont (a FreeType binding): the face's glyph slot, its metrics and its outline, read from the last loaded glyph.
using System;
using System.Runtime.InteropServices;

namespace SharpFont
{
    public sealed class GlyphSlot
    {
        private readonly IntPtr reference;

        internal GlyphSlot(IntPtr reference)
        {
            this.reference = reference;
        }

        private GlyphSlotRec Rec => Marshal.PtrToStructure<GlyphSlotRec>(reference);

        public GlyphMetrics Metrics => new GlyphMetrics(Rec.metrics);

        public Outline Outline => new Outline(Rec.outline);
    }

    public sealed class GlyphMetrics
    {
        private readonly GlyphMetricsRec rec;

        internal GlyphMetrics(GlyphMetricsRec rec)
        {
            this.rec = rec;
        }

        public Fixed26Dot6 Height => Fixed26Dot6.FromRawValue((int)rec.height.ToInt64());

        public Fixed26Dot6 HorizontalBearingY => Fixed26Dot6.FromRawValue((int)rec.horiBearingY.ToInt64());

        public Fixed26Dot6 HorizontalAdvance => Fixed26Dot6.FromRawValue((int)rec.horiAdvance.ToInt64());
    }

    /// <summary>The arrays are copies taken on each read; they are null when the outline has no points or contours.</summary>
    public sealed class Outline
    {
        private readonly OutlineRec rec;

        internal Outline(OutlineRec rec)
        {
            this.rec = rec;
        }

        public FTVector[] Points
        {
            get
            {
                if (rec.n_points <= 0)
                    return null;
                FTVector[] points = new FTVector[rec.n_points];
                for (int i = 0; i < points.Length; i++)
                    points[i] = new FTVector(new VectorRec
                    {
                        x = Marshal.ReadIntPtr(rec.points, 2 * i * IntPtr.Size),
                        y = Marshal.ReadIntPtr(rec.points, (2 * i + 1) * IntPtr.Size)
                    });
                return points;
            }
        }

        public byte[] Tags
        {
            get
            {
                if (rec.n_points <= 0)
                    return null;
                byte[] tags = new byte[rec.n_points];
                Marshal.Copy(rec.tags, tags, 0, tags.Length);
                return tags;
            }
        }

        public short[] Contours
        {
            get
            {
                if (rec.n_contours <= 0)
                    return null;
                short[] contours = new short[rec.n_contours];
                Marshal.Copy(rec.contours, contours, 0, contours.Length);
                return contours;
            }
        }
    }
}
