using System.Collections.Generic;

/// <summary>
/// Font metrics read through code points as uint; char and code point convert both ways.
/// </summary>
public interface IFontMetrics
{
    CompareKind GetFontInfo();

    bool IsFixedWidth();

    bool IsItalic();

    double GetLineHeight();

    double GetCharWidth(uint p0);

    BoundingBox GetGlyph(uint p0);

    char GetChar(uint p0);

    uint GetCodePoint(char p0);

    /// <summary>
    /// Kerning depends on the ordered pair, so swapping the two arguments may give a different
    /// value.
    /// </summary>
    double GetKerning(uint p0, uint p1);

    double GetAdvance(uint p0);

    List<List<Vector2>> GetOutlines(uint p0);

    /// <summary>
    /// Try pattern: the out string is meaningful only when the call returns true.
    /// </summary>
    bool TryResolve(Glyph p0, bool p1, out string p2);

    bool TryResolve(string p0, out string p1);

    void SetClusters(uint p0, int[] p1);

    uint GetGlyphIndex(uint p0);

    void Reset();
}
