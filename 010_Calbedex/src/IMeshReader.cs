/*
 * Reads indexed data from an open source: a header, vertices, characters and their indices,
 * distances, lengths, polygon rings, named entries and index arrays, with IsOpen, IsValid and
 * Close around it. The using aliases give local names to CompareKind, BoundingBox, Vector2 and
 * Glyph.
 */
using MeshHeader = CompareKind;
using MeshVertex = BoundingBox;
using Point2 = Vector2;
using MeshEntry = Glyph;
using System.Collections.Generic;

public interface IMeshReader
{
    MeshHeader GetHeader();
    bool IsOpen();
    bool IsValid();
    double GetVertexCount();
    double GetVertexX(uint index);
    MeshVertex GetVertex(uint index);
    char GetChar(uint index);
    uint GetCharIndex(char value);
    double GetDistance(uint from, uint to);
    double GetLength(uint index);
    List<List<Point2>> GetPolygons(uint index);
    /// <summary>
    /// Reports success as the bool result and hands the text back through value.
    /// </summary>
    bool ReadEntry(MeshEntry entry, bool strict, out string value);
    bool ReadEntryByName(string name, out string value);
    void ReadIndices(uint index, int[] indices);
    uint GetVertexIndex(uint index);
    void Close();
}
