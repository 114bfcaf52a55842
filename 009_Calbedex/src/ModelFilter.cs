using Calbedex.Plugins.Core.Upload.RPC.Models;

/// <summary>
/// The model upload's context: the 3D view (index) and name (title) of the first model upload, and
/// the room export's file name (code) and label (description).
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

    public void SetIndex(int? value)
    {
        index = value;
    }

    public string GetTitle()
    {
        return title;
    }

    public void SetTitle(string value)
    {
        title = value;
    }

    public string GetCode()
    {
        return code;
    }

    public void SetCode(string value)
    {
        code = value;
    }

    public string GetDescription()
    {
        return description;
    }

    public void SetDescription(string value)
    {
        description = value;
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
            SetTitle(upload.GetFileGuid());
            SetIndex(upload.GetSortOrder());
        }
    }
}
