using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

/// <summary>
/// Parallel to IRevitExportService but built on ExportLevel and ExportLayer types; the two are not
/// interchangeable.
/// </summary>
public interface IRevitExporter
{
    double GetScale();
    string GetProjectName();
    void SetProjectInfo(string name, string number);
    ExportLevel FindLevel(string name, double elevation);
    /// <summary>
    /// Takes the Revit Room itself, so it runs only where the Revit API is loaded.
    /// </summary>
    void ExportRoom(Autodesk.Revit.DB.Architecture.Room room, string name, List<ExportLevel> levels, List<ExportLayer> layers, List<ComponentBuffer> components, double height, double offsetX, double offsetY);
    void ExportRooms(string name, List<ExportLevel> levels, List<ExportLayer> layers, List<List<Point2D3>> outlines, double height);
    void ExportLevels(string name, List<ExportLayer> layers, List<List<Point2D3>> outlines, double elevation);
    void ExportLevelSet(string name, string levelId, long elementId, double elevation, List<ExportLayer> layers, List<ComponentBuffer> components);
    ExportLayerSet GetRoomLayers();
    ExportLayerSet GetLevelLayers();
    void SetOutputPath(string path);
}
