/*
 * Room report writer: gives a total area and a name, sets string properties and adds named numeric
 * values. Rooms are written either from a Revit Room with value, boundary and opening lists and
 * three doubles, or from a name with nested point lists, and sections are written the same two
 * ways. It also returns an existing or a new sink and exports under a name.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB.Architecture;

public interface IRoomReport
{
    double GetTotalArea();

    string GetName();

    void SetProperty(string p0, string p1);

    vy AddValue(string p0, double p1);

    void WriteRoom(Room p0, string p1, List<vy> p2, List<cad> p3, List<ck> p4, double p5, double p6, double p7);

    void WriteRoom(string p0, List<vy> p1, List<cad> p2, List<List<bpf>> p3, double p4);

    void WriteSection(string p0, List<cad> p1, List<List<bpf>> p2, double p3);

    void WriteSection(string p0, string p1, long p2, double p3, List<cad> p4, List<ck> p5);

    bfj GetSink();

    bfj CreateSink();

    void Export(string p0);
}
