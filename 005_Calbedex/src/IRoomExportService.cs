/*
 * Room export contract built around Revit rooms: it reads area, name and properties, creates and
 * sets properties, exports single rooms or room groups from boundary segments with openings or
 * point outlines, and reports bounds and limits.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB.Architecture;

public interface IRoomExportService
{
    double GetArea();
    string GetRoomName();
    Dictionary<string, object> GetProperties();
    void SetProperty(string name, string value);
    RoomProperty CreateProperty(string name, double value);
    /// <summary>
    /// This overload takes the Revit Room together with elevation, height and area; the next one
    /// builds a room from a name and outlines without a Room.
    /// </summary>
    void ExportRoom(Room room, string name, List<RoomProperty> properties, List<RoomBoundarySegment> segments, List<RoomOpening> openings, double elevation, double height, double area);
    void ExportRoom(string name, List<RoomProperty> properties, List<RoomBoundarySegment> segments, List<List<GeoPoint>> outlines, double height);
    void ExportRoomGroup(string name, List<RoomBoundarySegment> segments, List<List<GeoPoint>> outlines, double height);
    /// <summary>
    /// Unlike the outline overload above, this group variant takes a code, level id, elevation and
    /// openings.
    /// </summary>
    void ExportRoomGroup(string name, string code, long levelId, double elevation, List<RoomBoundarySegment> segments, List<RoomOpening> openings);
    RoomLimits GetBounds();
    RoomLimits GetLimits();
    void SetRoomName(string name);
}
