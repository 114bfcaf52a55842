using wg = TextPair;
using bhx = ServiceInfo;
using bzb = SlotHolder2;
using bpf = Vector2;
using we = ExportMode;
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
    wg AddValue(string p0, double p1);

    wg CreateValue(string p0, double p1);

    void WriteRoom(string p0, List<wg> p1, List<bhx> p2, List<bzb> p3, double p4, double p5, double p6);

    void WriteRoom(string p0, List<wg> p1, List<bhx> p2, List<List<bpf>> p3, double p4);

    void WriteSection(string p0, List<bhx> p1, List<bzb> p2);

    void WriteSection(string p0, List<bhx> p1, List<List<bpf>> p2, double p3);

    void WriteOutline(string p0, List<bhx> p1, List<List<bpf>> p2);

    we GetSink();

    we CreateSink();

    void Export(string p0);
}
