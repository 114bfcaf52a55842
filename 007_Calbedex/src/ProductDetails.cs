internal sealed class ProductDetails : FileRecord
{
    private string _number;
    private string _revision;

    /// <summary>
    /// Copies a work item record into file-record fields. The category-derived number, path and
    /// revision become null when the source has no category.
    /// </summary>
    public static ProductDetails FromSource(WorkItemRecord source)
    {
        var details = new ProductDetails();
        details.SetName(source.GetCode());
        details.SetSize(source.GetId());
        details.SetPath(source.GetCategory()?.GetPath());
        details.SetModifiedAt(source.GetCreatedAt());
        details.SetChecksum(source.GetDescription());
        details.SetMimeType(source.GetNumber());
        details.SetAuthor(source.GetTitle());
        details.SetNumber(source.GetCategory()?.GetNumber());
        details.SetCategory(source.GetName());
        details.SetRevision(source.GetCategory()?.GetRevision());
        // The version is parsed from the same source number that is stored as the MIME type.
        details.SetVersion(AssetRuleModel.ParseVersion(source.GetNumber()));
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
