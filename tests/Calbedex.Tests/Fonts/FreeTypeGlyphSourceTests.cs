using System.IO;
using System.Linq;
using SharpFont;
using Xunit;

namespace Calbedex.Tests.Fonts
{
    // The drawing exporters read the fonts a drawing embeds through PacketDecoder, which opens each
    // one as a FreeTypeGlyphSource. The font comes from Debian's fonts-dejavu-core.
    public class FreeTypeGlyphSourceTests
    {
        private static readonly byte[] DejaVuSans = File.ReadAllBytes("/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf");

        private static IStreamReader Open(DecodeOptions options = DecodeOptions.None) => new PacketDecoder().LoadFromBytes(DejaVuSans, options);

        [Fact]
        public void EmbeddedFontGivesAdvancesLineHeightAndOutlinesInEms()
        {
            IStreamReader font = Open();
            uint a = font.LookupCharIndex('A');
            // 1024 pixels to the em: 'A' advances 1401 of 2048 units, hinted to 701 pixels.
            Assert.Equal(701 / 1024d, font.ReadDoubleAt(a));
            Assert.Equal(1192 / 1024d, font.ReadDouble());
            // 'A' has its outer shape and the triangle inside it; 'o' its two rings.
            Assert.Equal(new[] { 3, 8 }, font.ReadNestedRows(a).Select(r => r.Count).OrderBy(n => n));
            Assert.Equal(2, font.ReadNestedRows(font.LookupCharIndex('o')).Count);
        }

        [Fact]
        public void TextWithACharacterTheFontLacksIsRefusedWithoutMessage()
        {
            IStreamReader font = Open();
            Assert.True(font.TryReadText("AV o\n  \n", out _));
            Assert.False(font.TryReadText("A\u4e00", out string message));
            Assert.Equal(string.Empty, message);
        }

        [Fact]
        public void KerningTightensAVAndLeavesOOAlone()
        {
            IStreamReader font = Open();
            uint a = font.LookupCharIndex('A'), v = font.LookupCharIndex('V'), o = font.LookupCharIndex('o');
            Assert.Equal(-65 / 1024d, font.ComputeRangeValue(a, v));
            Assert.Equal(0d, font.ComputeRangeValue(o, o));
        }

        [Fact]
        public void ItalicShearsTheOutlineByAThirdOfItsHeightAndBoldGrowsIt()
        {
            uint a = Open().LookupCharIndex('A');
            Vector2 Top(IStreamReader f) => f.ReadNestedRows(a).SelectMany(r => r).OrderByDescending(p => p.Y).First();
            Vector2 upright = Top(Open()), italic = Top(Open(DecodeOptions.Italic));
            Assert.Equal(upright.Y / 3, italic.X - upright.X, 0);
            Assert.True(Top(Open(DecodeOptions.Bold)).Y > upright.Y);
        }

        [Fact]
        public void DataThatIsNoFontFailsToOpen()
        {
            Assert.Throws<FreeTypeException>(() => new PacketDecoder().LoadFromBytes(new byte[] { 1, 2, 3, 4 }, DecodeOptions.None));
            Assert.Null(new PacketDecoder().LoadFromBytes(new byte[0], DecodeOptions.None));
        }
    }
}
