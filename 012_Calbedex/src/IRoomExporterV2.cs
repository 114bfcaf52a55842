/*
 * Room export contract shaped like IRoomExporter but free of Revit types: parameters, boundaries,
 * openings and points use the aliased TextPair, ServiceInfo, SlotHolder2 and ExportMode types.
 */
using ExportParameter = TextPair;
using ExportBoundary = ServiceInfo;
using ExportOpening = SlotHolder2;
using ExportPoint = ExportMode;
public interface IRoomExporterV2
{
    double GetArea();
    string GetName();
    Dictionary<string, object> GetProperties();
    /// <summary>
    /// FindParameter shares GetParameter's signature, taking a name and a value.
    /// </summary>
    ExportParameter GetParameter(string name, double value);
    ExportParameter FindParameter(string name, double value);
    void Build(string name, List<ExportParameter> parameters, List<ExportBoundary> boundaries, List<ExportOpening> openings, double height, double offset, double elevation);
    /// <summary>
    /// Lines here are lists of Vector2 polylines, where IRoomExporter uses GeoPoint.
    /// </summary>
    void BuildFromLines(string name, List<ExportParameter> parameters, List<ExportBoundary> boundaries, List<List<Vector2>> lines, double height);
    void Write(string name, List<ExportBoundary> boundaries, List<ExportOpening> openings);
    void WriteWithLines(string name, List<ExportBoundary> boundaries, List<List<Vector2>> lines, double height);
    void ExportGrid(string name, List<ExportBoundary> boundaries, List<List<Vector2>> lines);
    ExportPoint GetStartPoint();
    ExportPoint GetEndPoint();
    void Log(string message);
}
