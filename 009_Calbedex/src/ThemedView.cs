using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed class ThemedView : PluginUploadContext
{
    private readonly SelectionState _settings;

    public ThemedView(PluginWebFileModel exportManager, ExportPackage objCache, string elemIdCatName)
        : base(exportManager, objCache)
    {
        // The polygon, room and gross polygon counts are taken from session values; the last two share
        // the same source value.
        var selection = new SelectionState();
        var request = new UploadRequest
        {
            UploadSlotGuid = null,
            FileName = elemIdCatName,
            FileExternalId = exportManager.GetNativeFileGuid()
        };
        // The geometry selection, bounding volume and DBE data are copied from the session when the view is
        // constructed, so later changes to the session are not picked up.
        request.SetGeometrySelection(GetSession().GetContent().GeometrySelection);
        request.SetBoundingVolume(GetSession().GetContent().BoundingVolume);
        request.SetDbeData(GetSession().GetContent().Data);
        selection.UploadInfo = request;
        selection.SetPolygonCount(GetSession().GetContent().PolygonCount);
        selection.SetRoomCount(GetSession().GetContent().Width);
        selection.SetGrossPolygonCount(GetSession().GetContent().Width);
        _settings = selection;
    }

    public SelectionState Selection
    {
        get
        {
            return this._settings;
        }
    }

    public void ApplyStyle()
    {
        // This requires the upload request to exist before its upload slot guid is set from the session.
        ArgumentGuard.RequireNotNull(
            Selection.UploadInfo,
            StringTable.kjf(1874090953),
            StringTable.kjf(1874090169));
        Selection.UploadInfo.UploadSlotGuid = GetSession().GetContent().UploadSlotGuid;
    }
}

internal sealed class SessionState
{
    public IdentifierIndex Model = new IdentifierIndex();
    public Dictionary<string, string> Properties = new Dictionary<string, string>();
    public List<ExportPackage> Handles = new List<ExportPackage>();
    public string Message = string.Empty;

    /// <summary>
    /// Every package handle is disposed before the list is cleared, so a handle must not be used
    /// again after Reset. A Dispose that throws leaves the list uncleared.
    /// </summary>
    public void Reset()
    {
        Model = new IdentifierIndex();
        Properties = new Dictionary<string, string>();
        Message = string.Empty;
        foreach (ExportPackage current in Handles)
        {
            current.Dispose();
        }
        Handles.Clear();
    }
}

