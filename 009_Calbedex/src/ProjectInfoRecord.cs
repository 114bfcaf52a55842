internal sealed class ProjectInfoRecord : ArticleRecord
{
    private string label;
    private bool flagged;

    /// <summary>
    /// Record fields are mapped across under different names, e.g. the id becomes Length and the
    /// package path becomes Author.
    /// </summary>
    public static ProjectInfoRecord Create(UploadRecord3 record)
    {
        ProjectInfoRecord result = new ProjectInfoRecord();
        result.SetTitle(record.GetModelExternalId());
        result.SetLength(record.GetId());
        result.SetDescription(record.GetFileName());
        result.SetCreatedAt(record.GetUploadDate());
        result.SetAuthor(record.GetPackagePath());
        result.SetCategory(record.GetGeometrySelection());
        result.SetLocation(record.GetFileExternalId());
        result.SetLabel(record.GetBoundingVolume());
        // The file name fills both Description and Summary.
        result.SetSummary(record.GetFileName());
        // Priority is derived from the geometry selection, which also sets Category.
        result.SetPriority(UploadConfiguration.ParseItemCount(record.GetGeometrySelection()));
        return result;
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }

    public bool IsFlagged()
    {
        return flagged;
    }

    public void SetFlagged(bool value)
    {
        flagged = value;
    }
}
