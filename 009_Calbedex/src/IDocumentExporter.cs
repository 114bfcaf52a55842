using System.Collections.Generic;

public interface IDocumentExporter
{
    double GetScale();
    string GetName();
    Dictionary<string, object> GetProperties();
    LabelPair AddValue(string name, double value);
    LabelPair AddMeasure(string name, double value);
    /// <summary>
    /// Two overloads: one places labels through item slots with an X/Y offset, the other draws raw
    /// outlines at the given scale.
    /// </summary>
    void ExportSheet(string name, List<LabelPair> labels, List<StringTuple> values, List<ItemSlotHolder> slots, double scale, double offsetX, double offsetY);
    void ExportSheet(string name, List<LabelPair> labels, List<StringTuple> values, List<List<Vector2>> outlines, double scale);
    void ExportLayers(string name, List<StringTuple> values, List<ItemSlotHolder> slots);
    void ExportLayers(string name, List<StringTuple> values, List<List<Vector2>> outlines, double scale);
    void ExportGroups(string name, List<StringTuple> values, List<List<Vector2>> outlines);
    AreaMode GetFirstOptions();
    AreaMode GetSecondOptions();
    void SetOutputPath(string path);
}
