// Stand-in for SharpFont (a FreeType binding): one charmap of a face, with its platform and encoding.
using System;
using System.Runtime.InteropServices;
using SharpFont.TrueType;

namespace SharpFont
{
    public sealed class CharMap
    {
        internal CharMap(IntPtr reference)
        {
            Reference = reference;
        }

        internal IntPtr Reference { get; }

        private CharMapRec Rec => Marshal.PtrToStructure<CharMapRec>(Reference);

        public PlatformId PlatformId => (PlatformId)Rec.platform_id;

        public Encoding Encoding => (Encoding)Rec.encoding;

        public int GetCharmapIndex() => FT.FT_Get_Charmap_Index(Reference);
    }
}
