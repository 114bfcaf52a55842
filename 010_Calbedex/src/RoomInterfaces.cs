/*
 * Two parallel contracts for collecting rooms on a level and exporting them to a path.
 * IRoomExporter works with room outline, tag and opening types. IRoomDataSource works with the
 * area equivalents and also exposes a property dictionary. Each interface has one AddRoom overload
 * that takes a host room element with elevation and area, and another that takes a name, outlines,
 * tags and point loops.
 */
using System.Collections.Generic;

public interface IRoomExporter
{
    double GetLevelElevation();

    string GetLevelName();

    void SetParameter(string name, string value);

    RoomOutline CreateOutline(string name, double height);

    void AddRoom(Autodesk.Revit.DB.Architecture.Room room, string name, List<RoomOutline> outlines, List<RoomTag> tags, List<RoomOpening> openings, double elevation, double height, double area);

    /// <summary>
    /// loops is a list of point lists, with one inner list of Point2 for each loop.
    /// </summary>
    void AddRoom(string name, List<RoomOutline> outlines, List<RoomTag> tags, List<List<Point2>> loops, double height);

    void AddRoomSet(string name, List<RoomTag> tags, List<List<Point2>> loops, double height);

    /// <summary>
    /// This overload identifies the room set by a number and a long element id, not by point loops.
    /// </summary>
    void AddRoomSet(string name, string number, long elementId, double height, List<RoomTag> tags, List<RoomOpening> openings);

    RoomParameterTable GetRoomParameters();

    RoomParameterTable GetAreaParameters();

    void Export(string path);
}

public interface IRoomDataSource
{
    double GetLevelElevation();

    string GetLevelName();

    Dictionary<string, object> GetProperties();

    void SetParameter(string name, string value);

    AreaOutline CreateOutline(string name, double height);

    void AddRoom(Autodesk.Revit.DB.Architecture.Room room, string name, List<AreaOutline> outlines, List<AreaTag> tags, List<AreaOpening> openings, double elevation, double height, double area);

    void AddRoom(string name, List<AreaOutline> outlines, List<AreaTag> tags, List<List<Point2>> loops, double height);

    void AddRoomSet(string name, List<AreaTag> tags, List<List<Point2>> loops, double height);

    void AddRoomSet(string name, string number, long elementId, double height, List<AreaTag> tags, List<AreaOpening> openings);

    AreaParameterTable GetRoomParameters();

    AreaParameterTable GetAreaParameters();

    void Export(string path);
}
