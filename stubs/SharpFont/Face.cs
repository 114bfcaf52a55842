// Stand-in for SharpFont (a FreeType binding): one font face opened from memory, with its sizes, glyph loading, charmaps and kerning.
using System;
using System.Runtime.InteropServices;

namespace SharpFont
{
    public sealed class Face : IDisposable
    {
        private const long FaceFlagScalable = 1 << 0;
        private const long FaceFlagGlyphNames = 1 << 9;

        private readonly Library library;
        private IntPtr reference;
        private IntPtr fileData;

        // The bytes are copied to native memory, which FreeType reads for as long as the face is open.
        public Face(Library library, byte[] file, int faceIndex)
        {
            this.library = library;
            fileData = Marshal.AllocHGlobal(file.Length);
            Marshal.Copy(file, 0, fileData, file.Length);
            int error = FT.FT_New_Memory_Face(library.Reference, fileData, new IntPtr(file.Length), new IntPtr(faceIndex), out reference);
            if (error != 0)
            {
                Marshal.FreeHGlobal(fileData);
                fileData = IntPtr.Zero;
                throw new FreeTypeException((Error)error);
            }
            library.AddFace(this);
        }

        public bool IsDisposed { get; private set; }

        private IntPtr Reference
        {
            get
            {
                if (IsDisposed)
                    throw new ObjectDisposedException(nameof(Face));
                return reference;
            }
        }

        private FaceRec Rec => Marshal.PtrToStructure<FaceRec>(Reference);

        public int FaceIndex => (int)Rec.face_index.ToInt64();

        public string FamilyName => Marshal.PtrToStringAnsi(Rec.family_name);

        public bool IsScalable => (Rec.face_flags.ToInt64() & FaceFlagScalable) != 0;

        public bool HasGlyphNames => (Rec.face_flags.ToInt64() & FaceFlagGlyphNames) != 0;

        public StyleFlags StyleFlags => (StyleFlags)(Rec.style_flags.ToInt64() & 0xFFFF);

        public int CharmapsCount => Rec.num_charmaps;

        public CharMap[] CharMaps
        {
            get
            {
                FaceRec rec = Rec;
                if (rec.num_charmaps == 0)
                    return null;
                CharMap[] charMaps = new CharMap[rec.num_charmaps];
                for (int i = 0; i < charMaps.Length; i++)
                    charMaps[i] = new CharMap(Marshal.ReadIntPtr(rec.charmaps, i * IntPtr.Size));
                return charMaps;
            }
        }

        // The selected charmap, or null when none is.
        public CharMap CharMap => Rec.charmap == IntPtr.Zero ? null : new CharMap(Rec.charmap);

        public FTSize Size => new FTSize(Rec.size);

        public GlyphSlot Glyph => new GlyphSlot(Rec.glyph);

        public void SetCharSize(Fixed26Dot6 width, Fixed26Dot6 height, uint horizontalResolution, uint verticalResolution)
        {
            FT.Check(FT.FT_Set_Char_Size(Reference, new IntPtr(width.Value), new IntPtr(height.Value), horizontalResolution, verticalResolution));
        }

        public void SetTransform(FTMatrix matrix)
        {
            MatrixRec rec = matrix.ToRec();
            FT.FT_Set_Transform(Reference, ref rec, IntPtr.Zero);
        }

        public void SetCharmap(CharMap charmap)
        {
            FT.Check(FT.FT_Set_Charmap(Reference, charmap.Reference));
        }

        public void LoadGlyph(uint glyphIndex, LoadFlags flags, LoadTarget target)
        {
            FT.Check(FT.FT_Load_Glyph(Reference, glyphIndex, (int)flags | (int)target));
        }

        public void LoadChar(uint charCode, LoadFlags flags, LoadTarget target)
        {
            FT.Check(FT.FT_Load_Char(Reference, new UIntPtr(charCode), (int)flags | (int)target));
        }

        public uint GetCharIndex(uint charCode) => FT.FT_Get_Char_Index(Reference, new UIntPtr(charCode));

        public uint GetFirstChar(out uint glyphIndex) => (uint)FT.FT_Get_First_Char(Reference, out glyphIndex).ToUInt64();

        /// <summary>The advance of a glyph in 16.16 pixels at the current size (font units with LoadFlags.NoScale).</summary>
        public Fixed16Dot16 GetAdvance(uint glyphIndex, LoadFlags flags)
        {
            IntPtr advance;
            FT.Check(FT.FT_Get_Advance(Reference, glyphIndex, (int)flags, out advance));
            return Fixed16Dot16.FromRawValue((int)advance.ToInt64());
        }

        public FTVector GetKerning(uint leftGlyph, uint rightGlyph, KerningMode mode)
        {
            VectorRec kerning;
            FT.Check(FT.FT_Get_Kerning(Reference, leftGlyph, rightGlyph, (uint)mode, out kerning));
            return new FTVector(kerning);
        }

        public uint GetCidFromGlyphIndex(uint glyphIndex)
        {
            uint cid;
            FT.Check(FT.FT_Get_CID_From_Glyph_Index(Reference, glyphIndex, out cid));
            return cid;
        }

        public string GetGlyphName(uint glyphIndex, int bufferSize)
        {
            byte[] buffer = new byte[bufferSize];
            FT.Check(FT.FT_Get_Glyph_Name(Reference, glyphIndex, buffer, (uint)bufferSize));
            int length = Array.IndexOf(buffer, (byte)0);
            return System.Text.Encoding.ASCII.GetString(buffer, 0, length < 0 ? bufferSize : length);
        }

        public void Dispose()
        {
            if (IsDisposed)
                return;
            FT.FT_Done_Face(reference);
            Marshal.FreeHGlobal(fileData);
            reference = fileData = IntPtr.Zero;
            IsDisposed = true;
            library.RemoveFace(this);
        }
    }
}
