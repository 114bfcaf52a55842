using System.Collections.Generic;

public interface IStreamReader
{
    CompareKind GetHeader();
    bool IsEndOfStream();
    bool IsItalic();
    double ReadDouble();
    double ReadDoubleAt(uint offset);
    BoundingBox ReadRecordAt(uint offset);
    char GetCharacter(uint offset);
    uint LookupCharIndex(char character);
    double ComputeRangeValue(uint start, uint end);
    double ReadScaledAt(uint offset);
    List<List<Vector2>> ReadNestedRows(uint offset);
    bool TryReadText(Glyph glyph, bool useFallback, out string text);
    bool TryReadText(string key, out string text);
    void FillIndices(uint offset, int[] indices);
    uint NextOffset(uint offset);
    void Reset();
}
