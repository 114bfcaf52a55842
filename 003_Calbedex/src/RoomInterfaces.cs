/*
 * Three parallel room contracts built around Revit's Room type. Each exposes area, name and a
 * property dictionary, reads named parameters with a default, writes room and summary records from
 * typed outlines or point loops, and offers two layouts. They differ in the parameter, tag,
 * outline and layout types they use. Only IRoomReport and IRoomExport take a Room and allow
 * setting a property.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB.Architecture;

public interface IRoomDataSource
{
    double GetArea();
    string GetName();
    Dictionary<string, object> GetProperties();
    /// <summary>
    /// The two readers have identical parameters, so callers choose between them only by method
    /// name.
    /// </summary>
    RoomParameter ReadParameter(string name, double defaultValue);
    RoomParameter ReadParameterOrDefault(string name, double defaultValue);
    /// <summary>
    /// One overload takes typed outlines with height and volume; the other takes raw point loops
    /// and only an area.
    /// </summary>
    void WriteRoom(string name, List<RoomParameter> parameters, List<RoomTag> tags, List<RoomOutline> outlines, double area, double height, double volume);
    void WriteRoom(string name, List<RoomParameter> parameters, List<RoomTag> tags, List<List<Point2D>> loops, double area);
    void WriteSummary(string name, List<RoomTag> tags, List<RoomOutline> outlines);
    void WriteSummary(string name, List<RoomTag> tags, List<List<Point2D>> loops, double area);
    /// <summary>
    /// WriteOutline appears only on this contract and takes no area.
    /// </summary>
    void WriteOutline(string name, List<RoomTag> tags, List<List<Point2D>> loops);
    RoomLayout GetPrimaryLayout();
    RoomLayout GetSecondaryLayout();
    void SetUnit(string unit);
}

public interface IRoomReport
{
    double GetArea();
    string GetName();
    Dictionary<string, object> GetProperties();
    void SetProperty(string name, string value);
    ReportParameter ReadParameter(string name, double defaultValue);
    /// <summary>
    /// Takes the Revit Room itself in addition to the name.
    /// </summary>
    void WriteRoom(Room room, string name, List<ReportParameter> parameters, List<ReportTag> tags, List<ReportOutline> outlines, double area, double height, double volume);
    void WriteRoom(string name, List<ReportParameter> parameters, List<ReportTag> tags, List<List<Point2D>> loops, double area);
    void WriteSummary(string name, List<ReportTag> tags, List<List<Point2D>> loops, double area);
    /// <summary>
    /// This overload identifies the room by level and a long element id instead of a Room.
    /// </summary>
    void WriteSummary(string name, string level, long elementId, double area, List<ReportTag> tags, List<ReportOutline> outlines);
    ReportLayout GetPrimaryLayout();
    ReportLayout GetSecondaryLayout();
    void SetUnit(string unit);
}

public interface IRoomExport
{
    double GetArea();
    string GetName();
    Dictionary<string, object> GetProperties();
    void SetProperty(string name, string value);
    ExportParameter ReadParameter(string name, double defaultValue);
    void WriteRoom(Room room, string name, List<ExportParameter> parameters, List<ExportTag> tags, List<ExportOutline> outlines, double area, double height, double volume);
    void WriteRoom(string name, List<ExportParameter> parameters, List<ExportTag> tags, List<List<Point2D>> loops, double area);
    void WriteSummary(string name, List<ExportTag> tags, List<List<Point2D>> loops, double area);
    void WriteSummary(string name, string level, long elementId, double area, List<ExportTag> tags, List<ExportOutline> outlines);
    ExportLayout GetPrimaryLayout();
    ExportLayout GetSecondaryLayout();
    void SetUnit(string unit);
}

internal interface IReportGenerator
{
    ReportResult GenerateReport(ReportSource source, List<ReportSettings> settings, List<MemberModel> members, int projectId);
}
