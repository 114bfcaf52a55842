/*
 * Font character-map contract that translates between characters and uint codes. It exposes
 * per-code widths, glyph bounds, kerning pairs, bearings and outline loops, and resolves a
 * descriptor or name to a path.
 */
using System.Collections.Generic;

public interface ICharacterMap
{
    FontMetrics GetMetrics();
    bool IsScalable();
    bool HasKerning();
    double GetLineHeight();
    double GetWidth(uint code);
    Bounds2D GetGlyph(uint code);
    char ToChar(uint code);
    uint ToCode(char character);
    double GetKerning(uint left, uint right);
    double GetBearing(uint code);
    List<List<Point2D>> GetOutlines(uint code);
    bool TryResolve(FontDescriptor descriptor, bool bold, out string path);
    bool TryResolve(string name, out string path);
    void FillIndices(uint code, int[] indices);
    uint NextCode(uint code);
    void Flush();
}
