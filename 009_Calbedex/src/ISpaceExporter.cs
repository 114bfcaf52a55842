using System.Collections.Generic;

public interface ISpaceExporter
{
    double GetTolerance();
    string GetLog();
    void SetProperty(string name, string value);
    StringPair CreateParameter(string name, double value);
    void ExportRoom(Autodesk.Revit.DB.Architecture.Room room, string name, List<StringPair> parameters, List<ParameterMapping> mappings, List<RoomFace> faces, double elevation, double height, double scale);
    void ExportRoom(string name, List<StringPair> parameters, List<ParameterMapping> mappings, List<List<Vector2>> outlines, double elevation);
    void ExportSheet(string name, List<ParameterMapping> mappings, List<List<Vector2>> outlines, double elevation);
    void ExportSheet(string name, string id, long number, double elevation, List<ParameterMapping> mappings, List<RoomFace> faces);
    ExportMode GetPrimaryGeometry();
    ExportMode GetSecondaryGeometry();
    void RenameTarget(string name);
}
