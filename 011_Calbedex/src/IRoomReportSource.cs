/*
 * Room report built without Revit types: rooms and sections are written from a name, parameters
 * and boundaries, with either opening slots or lines given as lists of points. Values are made
 * through AddValue or CreateValue, which share one signature. WriteOutline writes boundaries and
 * lines with no height. GetSink and CreateSink both return an ExportMode, and Export takes a name.
 */
using System.Collections.Generic;

public interface IRoomReportSource
{
    double GetTotalArea();

    string GetName();

    Dictionary<string, object> GetAttributes();

    TextPair AddValue(string name, double value);

    TextPair CreateValue(string name, double value);

    /// <summary>
    /// Height, offset and elevation are three doubles passed by position, so callers must keep them
    /// in this order.
    /// </summary>
    void WriteRoom(string name, List<TextPair> parameters, List<ServiceInfo> boundaries, List<SlotHolder2> openings, double height, double offset, double elevation);

    void WriteRoom(string name, List<TextPair> parameters, List<ServiceInfo> boundaries, List<List<Vector2>> lines, double height);

    void WriteSection(string name, List<ServiceInfo> boundaries, List<SlotHolder2> openings);

    void WriteSection(string name, List<ServiceInfo> boundaries, List<List<Vector2>> lines, double height);

    void WriteOutline(string name, List<ServiceInfo> boundaries, List<List<Vector2>> lines);

    ExportMode GetSink();

    ExportMode CreateSink();

    void Export(string name);
}
