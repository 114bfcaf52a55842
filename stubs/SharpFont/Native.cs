// Stand-in for SharpFont (a FreeType binding): the calls into libfreetype.so.6 and the layouts of the records it hands back.
using System;
using System.Runtime.InteropServices;

namespace SharpFont
{
    // FT_Long, FT_Pos and FT_Fixed are C longs: pointer-sized on 64-bit Linux, so they are read as IntPtr.
    internal static class FT
    {
        private const string Lib = "libfreetype.so.6";

        [DllImport(Lib)] internal static extern int FT_Init_FreeType(out IntPtr library);
        [DllImport(Lib)] internal static extern int FT_Done_FreeType(IntPtr library);
        [DllImport(Lib)] internal static extern int FT_New_Memory_Face(IntPtr library, IntPtr fileBase, IntPtr fileSize, IntPtr faceIndex, out IntPtr face);
        [DllImport(Lib)] internal static extern int FT_Done_Face(IntPtr face);
        [DllImport(Lib)] internal static extern int FT_Set_Char_Size(IntPtr face, IntPtr charWidth, IntPtr charHeight, uint horzResolution, uint vertResolution);
        [DllImport(Lib)] internal static extern void FT_Set_Transform(IntPtr face, ref MatrixRec matrix, IntPtr delta);
        [DllImport(Lib)] internal static extern int FT_Load_Glyph(IntPtr face, uint glyphIndex, int loadFlags);
        [DllImport(Lib)] internal static extern int FT_Load_Char(IntPtr face, UIntPtr charCode, int loadFlags);
        [DllImport(Lib)] internal static extern uint FT_Get_Char_Index(IntPtr face, UIntPtr charCode);
        [DllImport(Lib)] internal static extern UIntPtr FT_Get_First_Char(IntPtr face, out uint glyphIndex);
        [DllImport(Lib)] internal static extern int FT_Get_Advance(IntPtr face, uint glyphIndex, int loadFlags, out IntPtr advance);
        [DllImport(Lib)] internal static extern int FT_Get_Kerning(IntPtr face, uint leftGlyph, uint rightGlyph, uint kernMode, out VectorRec kerning);
        [DllImport(Lib)] internal static extern int FT_Set_Charmap(IntPtr face, IntPtr charmap);
        [DllImport(Lib)] internal static extern int FT_Get_Charmap_Index(IntPtr charmap);
        [DllImport(Lib)] internal static extern int FT_Get_CID_From_Glyph_Index(IntPtr face, uint glyphIndex, out uint cid);
        [DllImport(Lib)] internal static extern int FT_Get_Glyph_Name(IntPtr face, uint glyphIndex, byte[] buffer, uint bufferMax);

        internal static void Check(int error)
        {
            if (error != 0)
                throw new FreeTypeException((Error)error);
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct VectorRec
    {
        public IntPtr x, y;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct MatrixRec
    {
        public IntPtr xx, xy, yx, yy;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct FaceRec
    {
        public IntPtr num_faces, face_index, face_flags, style_flags, num_glyphs;
        public IntPtr family_name, style_name;
        public int num_fixed_sizes;
        public IntPtr available_sizes;
        public int num_charmaps;
        public IntPtr charmaps;
        public IntPtr generic_data, generic_finalizer;
        public IntPtr bbox_xMin, bbox_yMin, bbox_xMax, bbox_yMax;
        public ushort units_per_EM;
        public short ascender, descender, height, max_advance_width, max_advance_height, underline_position, underline_thickness;
        public IntPtr glyph, size, charmap;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct CharMapRec
    {
        public IntPtr face;
        public uint encoding;
        public ushort platform_id, encoding_id;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct SizeRec
    {
        public IntPtr face;
        public IntPtr generic_data, generic_finalizer;
        public ushort x_ppem, y_ppem;
        public IntPtr x_scale, y_scale, ascender, descender, height, max_advance;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct GlyphMetricsRec
    {
        public IntPtr width, height, horiBearingX, horiBearingY, horiAdvance, vertBearingX, vertBearingY, vertAdvance;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct OutlineRec
    {
        public short n_contours, n_points;
        public IntPtr points, tags, contours;
        public int flags;
    }

    // A record of its own, so that it starts on a pointer boundary as it does in C.
    [StructLayout(LayoutKind.Sequential)]
    internal struct BitmapRec
    {
        public uint rows, width;
        public int pitch;
        public IntPtr buffer;
        public ushort num_grays;
        public byte pixel_mode, palette_mode;
        public IntPtr palette;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct GlyphSlotRec
    {
        public IntPtr library, face, next;
        public uint glyph_index;
        public IntPtr generic_data, generic_finalizer;
        public GlyphMetricsRec metrics;
        public IntPtr linearHoriAdvance, linearVertAdvance;
        public VectorRec advance;
        public int format;
        public BitmapRec bitmap;
        public int bitmap_left, bitmap_top;
        public OutlineRec outline;
    }
}
