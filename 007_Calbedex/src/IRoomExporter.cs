using System.Collections.Generic;
using Autodesk.Revit.DB.Architecture;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

public interface IRoomExporter
{
    double GetTotalArea();

    string GetRoomName();

    Dictionary<string, object> GetProperties();

    TextPair AddRoom(string name, double area);

    TextPair AddSpace(string name, double area);

    /// <summary>
    /// Two overloads: one takes slots with height and elevation, the other takes outlines, where
    /// each inner list is one polygon ring.
    /// </summary>
    void WriteRoomRecord(string name, List<TextPair> values, List<ServiceInfo> services, List<SlotHolder2> slots, double area, double height, double elevation);

    void WriteRoomRecord(string name, List<TextPair> values, List<ServiceInfo> services, List<List<Vector2>> outlines, double area);

    void WriteLinks(string name, List<ServiceInfo> services, List<SlotHolder2> slots);

    void WriteLinks(string name, List<ServiceInfo> services, List<List<Vector2>> outlines, double elevation);

    void WriteGroups(string name, List<ServiceInfo> services, List<List<Vector2>> outlines);

    ExportMode GetPrimaryBuilder();

    ExportMode GetSecondaryBuilder();

    void SetOutputPath(string path);
}
