internal sealed class ProductDetails : FileRecord
{
    private string _number;
    private string _revision;

    /// <summary>
    /// Copies a work item record into file-record fields. The drawing-info-derived number, path and
    /// revision become null when the source has no drawing info.
    /// </summary>
    public static ProductDetails FromSource(WorkItemRecord source)
    {
        var details = new ProductDetails();
        details.SetName(source.GetModelExternalId());
        details.SetSize(source.GetId());
        details.SetPath(source.GetDrawingInfo()?.GetPath());
        details.SetModifiedAt(source.GetUploadDate());
        details.SetChecksum(source.GetPackagePath());
        details.SetMimeType(source.GetGeometrySelection());
        details.SetAuthor(source.GetFileExternalId());
        details.SetNumber(source.GetDrawingInfo()?.GetNumber());
        details.SetCategory(source.GetFileName());
        details.SetRevision(source.GetDrawingInfo()?.GetRevision());
        // The version is parsed from the same source geometry selection that is stored as the MIME type.
        details.SetVersion(AssetRuleModel.ParseVersion(source.GetGeometrySelection()));
        return details;
    }

    public string GetNumber()
    {
        return _number;
    }

    public void SetNumber(string number)
    {
        _number = number;
    }

    public string GetRevision()
    {
        return _revision;
    }

    public void SetRevision(string revision)
    {
        _revision = revision;
    }
}
