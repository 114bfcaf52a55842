using System.Collections.Generic;

/// <summary>
/// Report source contract with value creation and outline writing.
/// </summary>
public interface IRoomReportSource
{
    double GetTotalArea();

    string GetName();

    Dictionary<string, object> GetAttributes();

    /// <summary>
    /// AddValue and CreateValue are separate members; their difference is up to the implementation.
    /// </summary>
    TextPair AddValue(string p0, double p1);

    TextPair CreateValue(string p0, double p1);

    void WriteRoom(string p0, List<TextPair> p1, List<ServiceInfo> p2, List<SlotHolder2> p3, double p4, double p5, double p6);

    void WriteRoom(string p0, List<TextPair> p1, List<ServiceInfo> p2, List<List<Vector2>> p3, double p4);

    void WriteSection(string p0, List<ServiceInfo> p1, List<SlotHolder2> p2);

    void WriteSection(string p0, List<ServiceInfo> p1, List<List<Vector2>> p2, double p3);

    void WriteOutline(string p0, List<ServiceInfo> p1, List<List<Vector2>> p2);

    ExportMode GetSink();

    ExportMode CreateSink();

    void Export(string p0);
}
