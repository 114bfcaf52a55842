/*
 * Font metrics contract keyed by glyph index: it maps characters to glyphs and back, reports
 * advance widths, pairwise kerning, ascent and line height, and returns glyph outlines as lists of
 * point lists. It also resolves font names or sources to file paths through out parameters and
 * releases resources when done.
 */
using System.Collections.Generic;

public interface IFontMetrics
{
    FontInfo GetFontInfo();
    bool HasKerning();
    bool IsFixedPitch();
    double GetAscent();
    double GetAdvanceWidth(uint glyphIndex);
    GlyphData GetGlyph(uint glyphIndex);
    char GetCharacter(uint glyphIndex);
    uint GetGlyphIndex(char character);
    double GetKerning(uint leftGlyphIndex, uint rightGlyphIndex);
    double GetLineHeight(uint size);
    List<List<GeoPoint>> GetGlyphOutline(uint glyphIndex);
    bool TryResolve(FontSource source, bool bold, out string path);
    bool TryResolve(string fontName, out string path);
    void SetIndices(uint glyphIndex, int[] indices);
    uint GetNextIndex(uint index);
    void ReleaseResources();
}
