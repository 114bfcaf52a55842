using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

public interface IRevitExportService
{
    double GetScale();
    string GetProjectName();
    Dictionary<string, object> GetParameters();
    ModelLevel FindLevel(string name, double elevation);
    ModelLevel AddLevel(string name, double elevation);
    /// <summary>
    /// This overload takes polygons plus an X/Y offset; the one below takes raw outlines and
    /// applies no offset.
    /// </summary>
    void ExportRooms(string name, List<ModelLevel> levels, List<ModelLayer> layers, List<ModelPolygon> polygons, double height, double offsetX, double offsetY);
    void ExportRooms(string name, List<ModelLevel> levels, List<ModelLayer> layers, List<List<Point2D3>> outlines, double height);
    void ExportLevels(string name, List<ModelLayer> layers, List<ModelPolygon> polygons);
    void ExportLevels(string name, List<ModelLayer> layers, List<List<Point2D3>> outlines, double elevation);
    void ExportGroups(string name, List<ModelLayer> layers, List<List<Point2D3>> outlines);
    ModelLayerSet GetRoomLayers();
    ModelLayerSet GetLevelLayers();
    void SetOutputPath(string path);
}
