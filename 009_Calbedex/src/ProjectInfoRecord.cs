internal sealed class ProjectInfoRecord : ArticleRecord
{
    private string label;
    private bool flagged;

    /// <summary>
    /// Record fields are mapped across under different names, e.g. the id becomes Length and the
    /// description becomes Author.
    /// </summary>
    public static ProjectInfoRecord Create(UploadRecord3 record)
    {
        ProjectInfoRecord result = new ProjectInfoRecord();
        result.SetTitle(record.GetCode());
        result.SetLength(record.GetId());
        result.SetDescription(record.GetTitle());
        result.SetCreatedAt(record.GetCreatedAt());
        result.SetAuthor(record.GetDescription());
        result.SetCategory(record.GetReference());
        result.SetLocation(record.GetLocation());
        result.SetLabel(record.GetNotes());
        // The title fills both Description and Summary.
        result.SetSummary(record.GetTitle());
        // Priority is derived from the reference string, which also sets Category.
        result.SetPriority(UploadConfiguration.ParseItemCount(record.GetReference()));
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
