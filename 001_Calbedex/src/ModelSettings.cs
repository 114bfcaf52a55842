/// <summary>
/// A ProjectDataModel that holds an optional index, a title, a tag list, a key and a label through
/// plain getters and setters. When loaded, it takes the title and index from an upload of kind
/// Model, if one is found.
/// </summary>
internal sealed class ModelSettings : ProjectDataModel
{
    private System.Nullable<int> index;

    private string title;

    private System.Collections.Generic.List<string> tags;

    private string key;

    private string label;

    public System.Nullable<int> GetIndex()
    {
        return index;
    }
    public void SetIndex(System.Nullable<int> value)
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
    public System.Collections.Generic.List<string> GetTags()
    {
        return tags;
    }
    public void SetTags(System.Collections.Generic.List<string> value)
    {
        tags = value;
    }
    public string GetKey()
    {
        return key;
    }
    public void SetKey(string value)
    {
        key = value;
    }
    public string GetLabel()
    {
        return label;
    }
    public void SetLabel(string value)
    {
        label = value;
    }

    protected override void OnLoaded(UploadController controller, SessionManager session, ValidationReport report, DisplayOptions options, Calbedex.Plugins.Core.RPC.BoxCADSettings settings)
    {
        // When no upload of kind Model is found, upload is null, and title and index keep their
        // previous values.
        WebFileUpload upload = ModelData.tiz.Find(delegate (WebFileUpload candidate)
        {
            return candidate.FileAssetType == DocumentKind.Model;
        });
        if (upload != null)
        {
            SetTitle(upload.GetLabel());
            // The file revision is stored as the index. Key, label and tags are left untouched
            // here.
            SetIndex(upload.GetFileRevision());
        }
    }
}
