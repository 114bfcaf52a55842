/*
 * Reads geometry and glyph data addressed by uint index: a header, vertex and normal flags, scale,
 * values, entries, characters, distances, lengths and grids, plus parsing that reports an error
 * string.
 */
using GeometryHeader = CompareKind;
using Line2D = BoundingBox;
using ParseSource = Glyph;
public interface IGeometryReader
{
    GeometryHeader GetHeader();
    bool HasVertices();
    bool HasNormals();
    double GetScale();
    double GetValue(uint index);
    Line2D GetEntry(uint index);
    char GetChar(uint index);
    uint GetCode(char character);
    double GetDistance(uint first, uint second);
    double GetLength(uint index);
    List<List<Vector2>> GetGrid(uint index);
    bool TryParse(ParseSource source, bool strict, out string error);
    bool TryParse(string text, out string error);
    /// <summary>
    /// The caller allocates and sizes the array that FillIndices writes into.
    /// </summary>
    void FillIndices(uint index, int[] indices);
    uint GetNext(uint index);
    void Reset();
}
