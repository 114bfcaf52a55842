/*
 * Builds and writes room exports, either from a Revit Room or from point lines, and reports area,
 * name, properties, parameters, start and end points, with logging.
 */
using Autodesk.Revit.DB.Architecture;

public interface IRoomExporter
{
    double GetArea();
    string GetName();
    Dictionary<string, object> GetProperties();
    void SetProperty(string key, string value);
    RoomParameter GetParameter(string name, double value);
    /// <summary>
    /// Only Build takes a Revit Room; BuildFromLines works from GeoPoint polylines instead.
    /// </summary>
    void Build(Room room, string name, List<RoomParameter> parameters, List<RoomBoundary> boundaries, List<RoomOpening> openings, double height, double offset, double elevation);
    void BuildFromLines(string name, List<RoomParameter> parameters, List<RoomBoundary> boundaries, List<List<GeoPoint>> lines, double height);
    void Write(string name, List<RoomBoundary> boundaries, List<List<GeoPoint>> lines, double height);
    void WriteWithId(string name, string key, long id, double height, List<RoomBoundary> boundaries, List<RoomOpening> openings);
    RoomPoint GetStartPoint();
    RoomPoint GetEndPoint();
    void Log(string message);
}
