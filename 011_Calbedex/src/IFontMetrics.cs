/*
 * Font metrics keyed by uint glyph values: widths, advances, kerning between two glyphs, bounding
 * boxes, and outlines as lists of point lists, plus mapping between glyphs and characters in both
 * directions. Both TryResolve overloads return a bool and hand an error string back through an out
 * parameter. Reset clears the metrics state.
 */
using System.Collections.Generic;

public interface IFontMetrics
{
    CompareKind GetFontInfo();

    bool IsFixedWidth();

    bool IsItalic();

    double GetLineHeight();

    double GetCharWidth(uint glyph);

    BoundingBox GetGlyph(uint glyph);

    char GetChar(uint glyph);

    uint GetCodePoint(char character);

    double GetKerning(uint left, uint right);

    double GetAdvance(uint glyph);

    List<List<Vector2>> GetOutlines(uint glyph);

    bool TryResolve(Glyph label, bool silent, out string error);

    bool TryResolve(string text, out string error);

    void SetClusters(uint glyph, int[] counts);

    uint GetGlyphIndex(uint glyph);

    void Reset();
}
