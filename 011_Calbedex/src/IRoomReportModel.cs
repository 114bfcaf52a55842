/*
 * Same shape as the room report writer, but with its own value, boundary and opening types and an
 * added dictionary of named attributes. Rooms come from a Revit Room or from a plain name with
 * point lists, sections from a name in two forms, and export takes a name.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB.Architecture;

public interface IRoomReportModel
{
    double GetTotalArea();

    string GetName();

    Dictionary<string, object> GetAttributes();

    void SetProperty(string p0, string p1);

    aek AddValue(string p0, double p1);

    void WriteRoom(Room p0, string p1, List<aek> p2, List<fv> p3, List<ahb> p4, double p5, double p6, double p7);

    void WriteRoom(string p0, List<aek> p1, List<fv> p2, List<List<bpf>> p3, double p4);

    void WriteSection(string p0, List<fv> p1, List<List<bpf>> p2, double p3);

    void WriteSection(string p0, string p1, long p2, double p3, List<fv> p4, List<ahb> p5);

    axp GetSink();

    axp CreateSink();

    void Export(string p0);
}
