using System.IO;
using System.Linq;
using SharpFont;
using Xunit;

namespace Calbedex.Tests.Fonts
{
    // The add-in reads glyph outlines through FreeType and turns its 26.6 fixed-point vectors into
    // its own points (FTVectorExtensions.ToPointD). The font comes from Debian's fonts-dejavu-core.
    public class FreeTypeOutlineTests
    {
        private const string DejaVuSans = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";

        [Fact]
        public void GlyphOutlineOfADebianFontComesOutInPixelsOfTheSizeSet()
        {
            using var library = new Library();
            using var face = new Face(library, File.ReadAllBytes(DejaVuSans), 0);
            // As the add-in's font readers size a face: 1024 points at 72 dpi, 1024 pixels to the em.
            face.SetCharSize((Fixed26Dot6)1024.0, (Fixed26Dot6)1024.0, 72, 72);
            face.LoadGlyph(face.GetCharIndex('A'), LoadFlags.Default, LoadTarget.Normal);

            Vector2[] points = face.Glyph.Outline.Points.Select(p => p.ToPointD()).ToArray();

            // DejaVu Sans draws 'A' in 11 points from x 16 to 1384 and y 0 to 1493 of its 2048
            // units to the em: half of that in pixels, the height hinted to a whole pixel.
            Assert.Equal(11, points.Length);
            Assert.Equal((8d, 692d), (points.Min(p => p.X), points.Max(p => p.X)));
            Assert.Equal((0d, 747d), (points.Min(p => p.Y), points.Max(p => p.Y)));
        }
    }
}
