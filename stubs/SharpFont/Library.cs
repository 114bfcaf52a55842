// Stand-in for SharpFont (a FreeType binding): the FreeType library instance that faces are opened in.
using System;
using System.Collections.Generic;

namespace SharpFont
{
    public sealed class Library : IDisposable
    {
        private IntPtr reference;
        private readonly List<Face> faces = new List<Face>();

        public Library()
        {
            FT.Check(FT.FT_Init_FreeType(out reference));
        }

        public bool IsDisposed { get; private set; }

        internal IntPtr Reference
        {
            get
            {
                if (IsDisposed)
                    throw new ObjectDisposedException(nameof(Library));
                return reference;
            }
        }

        internal void AddFace(Face face) => faces.Add(face);

        internal void RemoveFace(Face face) => faces.Remove(face);

        // FreeType frees every face with the library, so the faces still open are closed first.
        public void Dispose()
        {
            if (IsDisposed)
                return;
            foreach (Face face in faces.ToArray())
                face.Dispose();
            FT.FT_Done_FreeType(reference);
            reference = IntPtr.Zero;
            IsDisposed = true;
        }
    }
}
