/*
 * Converts between the CAD client's drawing export settings and an UploadSelection in both
 * directions, pairing building model with project, sheets with files, views with folders and rooms
 * with warnings through the shared mapper classes. Null input gives null, and any absent list or
 * building model is passed on as null rather than as an empty value.
 */
using App.Assets.Columns;

internal static class DrawingExportMapping
{
    public static UploadSelection ToSettingsModel(this CadModelClient.DrawingExportSettings settings)
    {
        if (settings == null)
            return null;

        var selection = new UploadSelection();
        var buildingModel = settings.BuildingModel;
        selection.SetProject(buildingModel != null ? ViewBuildingModelMapper.ToBuildingRecord(buildingModel) : null);
        selection.SetFiles(settings.Sheets?.ConvertAll<DocumentInfo>(ViewFragmentMapper.ToFragmentDetails));
        selection.SetFolders(settings.Views?.ConvertAll<DocumentInfo>(ViewFragmentMapper.ToFragmentDetails));
        selection.SetWarnings(settings.Rooms?.ConvertAll<NamedItem>(RoomMapping.ToRoomRecord));
        return selection;
    }

    /// <summary>
    /// Inverse of ToSettingsModel, so its sheet/file and view/folder pairings must stay aligned
    /// with the method above.
    /// </summary>
    public static CadModelClient.DrawingExportSettings ToDrawingExportSettings(this UploadSelection selection)
    {
        if (selection == null)
            return null;

        var settings = new CadModelClient.DrawingExportSettings();
        var project = selection.GetProject();
        settings.BuildingModel = project != null ? ViewBuildingModelMapper.ToApiBuildingModel(project) : null;
        settings.Sheets = selection.GetFiles()?.ConvertAll<CadModelClient.ViewFragment>(ViewFragmentMapper.ToViewFragment);
        settings.Views = selection.GetFolders()?.ConvertAll<CadModelClient.ViewFragment>(ViewFragmentMapper.ToViewFragment);
        settings.Rooms = selection.GetWarnings()?.ConvertAll<CadModelClient.ViewRoom>(RoomMapping.ToViewRoom);
        return settings;
    }
}
