/*
 * Declares the Revit room and level export contracts and the small data types they pass around.
 * IRevitExportTarget and IRevitExportSource mirror each other: the target takes Revit Room
 * objects, ParameterValue lists and plan views, while the source works with AnnotationValue lists,
 * RoomInfo and sheet views. Both set an output path alongside their export calls. The enums carry
 * explicit numbers, several with gaps, so an integer outside the listed values casts without error
 * to an unnamed member.
 */
using System.Collections.Generic;

using Autodesk.Revit.DB.Architecture;

internal sealed class ExportOptions
{
    public bool IsSelected;
    public List<ExportSheet> Sheets;
    public List<LayoutSheet> Views;
    public string Comment;
}

public interface IRevitExportTarget
{
    double GetScale();
    string GetName();
    Dictionary<string, object> GetProperties();
    void SetProperty(string name, string value);
    ParameterValue CreateParameter(string name, double value);
    void ExportRoom(Room room, string name, List<ParameterValue> parameters, List<ExportElement> elements, List<RoomItem> items, double area, double height, double volume);
    void ExportRoomData(string name, List<ParameterValue> parameters, List<ExportElement> elements, List<List<Coordinate>> outlines, double height);
    void ExportLevel(string name, List<ExportElement> elements, List<List<Coordinate>> outlines, double elevation);
    void ExportLevelData(string name, string levelId, long levelNumber, double elevation, List<ExportElement> elements, List<RoomItem> items);
    PlanViewHandle GetFloorView();
    PlanViewHandle GetCeilingView();
    void SetOutputPath(string path);
}

public interface IRevitExportSource
{
    double GetScale();
    string GetName();
    Dictionary<string, object> GetProperties();
    AnnotationValue CreateParameter(string name, double value);
    AnnotationValue CreateAnnotation(string name, double value);
    void ExportRoom(string name, List<AnnotationValue> values, List<RoomInfo> rooms, List<ElementGroup> groups, double area, double height, double volume);
    void ExportRoomData(string name, List<AnnotationValue> values, List<RoomInfo> rooms, List<List<Coordinate>> outlines, double height);
    void ExportLevel(string name, List<RoomInfo> rooms, List<ElementGroup> groups);
    void ExportLevelData(string name, List<RoomInfo> rooms, List<List<Coordinate>> outlines, double elevation);
    void ExportLevelSummary(string name, List<RoomInfo> rooms, List<List<Coordinate>> outlines);
    SheetViewHandle GetFloorView();
    SheetViewHandle GetCeilingView();
    void SetOutputPath(string path);
}

/// <summary>
/// Point2D and Vector2D have identical fields but are separate types, so one cannot be passed where
/// the other is expected without copying X and Y.
/// </summary>
public struct Point2D
{
    public double X;
    public double Y;
}

public struct Vector2D
{
    public double X;
    public double Y;
}

/// <summary>
/// A new instance has all four bounds at 0 and IsValid false, so zero bounds alone cannot tell an
/// empty box from one at the origin; read IsValid first.
/// </summary>
internal sealed class BoundingBox
{
    public double MinX;
    public double MinY;
    public double MaxX;
    public double MaxY;
    public bool IsValid;
}

internal sealed class LayoutSheet
{
    public string Id;
    public string Name;
    public string Number;
    public List<SheetPlacement> Placements;
    public SheetLayout Layout;
}

internal sealed class ViewGroup
{
    public string Name;
    public List<ViewEntry> Views;
    public bool IsExpanded;
    public bool IsSelected;
    public ViewEntry SelectedView;
    public string Description;
}

/// <summary>
/// Numbering jumps from 5 to 20, 21, 30 and 40, so a range check or a loop over consecutive values
/// would hit undefined members.
/// </summary>
public enum DrawingType : int
{
    Drawing = 0,
    FloorPlan = 1,
    CeilingPlan = 2,
    EngineeringPlan = 3,
    AreaPlan = 4,
    Elevation = 5,
    Section = 20,
    Detail = 21,
    Sheet = 30,
    Document = 40,
}

internal enum ImageFitMode : int
{
    Letterbox = 0,
    Fill = 1,
    Fixed = 2,
}

/// <summary>
/// Only RoomExport is defined and it is 1, so default(ExportMode) is 0, an unnamed value.
/// </summary>
public enum ExportMode : int
{
    RoomExport = 1,
}

/// <summary>
/// Codes mix small negatives, large negatives and positives, so the sign alone does not classify
/// them; an exit code not listed casts to an unnamed value, which Enum.IsDefined can detect.
/// </summary>
public enum ExportErrorCode : int
{
    FaultyOrNoTextureMesh = -101,
    OutOfMemoryException = -102,
    Timeout = -124,
    MissingDll = -1073741515,
    ExportAborted = -1073740791,
    PasswordProtection = 401,
    AesDescription = 4221,
    AccessViolation = -1073741819,
}

internal interface ILevelMappingBuilder
{
    List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_LevelMapping> BuildLevelMappings(List<ProjectLevel> levels, List<LevelRecord> records);
    System.Text.StringBuilder BuildMappingReport(List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_LevelMapping> mappings, List<LevelRecord> records, List<KeyValuePair<string, double>> elevations);
}

internal interface IReportGenerator
{
    ReportResult GenerateReport(ReportRequest request, List<ReportRow> rows, List<ReportColumn> columns, int pageSize);
}
