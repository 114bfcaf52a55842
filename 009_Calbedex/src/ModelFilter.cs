using Calbedex.Plugins.Core.Upload.RPC.Models;

/// <summary>
/// The model upload's context: the 3D view (index) and name (title) of the first model upload, and
/// the names of the phase (code) and design option (description) the room export keeps its rooms to
/// (null: any).
/// </summary>
internal sealed class ModelFilter : UploadContext
{
    private int? index;

    private string title;

    private string code;

    private string description;

    public int? GetIndex()
    {
        return index;
    }

    public string GetTitle()
    {
        return title;
    }

    public string GetCode()
    {
        return code;
    }

    public string GetDescription()
    {
        return description;
    }

    /// <summary>
    /// Copies the export guid and view index of the first upload whose asset type is Model. If there
    /// is no such upload, the title and index are left as they were.
    /// </summary>
    protected override void OnInitialized(UploadSession session, IViewHost host, ImportResult importResult, LayoutOptions layout, IDisplayOptions displayOptions)
    {
        PluginWebFileModel upload = Result.Items.Find(candidate => candidate.FileAssetType == ModelType.Model);
        if (upload != null)
        {
            title = upload.GetFileGuid();
            index = upload.GetSortOrder();
        }
    }
}
