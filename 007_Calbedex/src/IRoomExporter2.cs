/// <summary>
/// Export writer for rooms, areas, generic entries and levels. These take names, parameter rows,
/// triangle lists or loops of 2D outline points, and an elevation. WriteRoomEntry works from a
/// Revit Room and also takes a height and an offset. CreateNumericParameter turns a name and a
/// double into a StringPair for the parameter lists. The writer reports a running offset and status
/// text, appends status and report attributes, and exposes a default and a current export mode.
/// </summary>
public interface IRoomExporter2
{
    double RunningOffset();
    string StatusText();
    void SetReportAttribute(string name, string value);
    StringPair CreateNumericParameter(string name, double value);
    void WriteRoomEntry(Autodesk.Revit.DB.Architecture.Room room, string name, System.Collections.Generic.List<StringPair> parameters, System.Collections.Generic.List<ParameterRow> rows, System.Collections.Generic.List<TriangleRecord> triangles, double elevation, double height, double offset);
    void WriteEntry(string name, System.Collections.Generic.List<StringPair> parameters, System.Collections.Generic.List<ParameterRow> rows, System.Collections.Generic.List<System.Collections.Generic.List<Vector2>> outlines, double elevation);
    void WriteAreaEntry(string name, System.Collections.Generic.List<ParameterRow> rows, System.Collections.Generic.List<System.Collections.Generic.List<Vector2>> outlines, double elevation);
    void WriteLevelEntry(string name, string levelName, long id, double elevation, System.Collections.Generic.List<ParameterRow> rows, System.Collections.Generic.List<TriangleRecord> triangles);
    ExportMode2 DefaultExportKind();
    ExportMode2 CurrentExportKind();
    void AppendStatus(string text);
}
