internal sealed class LayoutRecord : FileRecord
{
    private string displayName;
    private bool isEnabled;

    /// <summary>
    /// Copies fields across with different names; GetName fills both path and category, and
    /// GetNumber feeds mime type and version.
    /// </summary>
    public static LayoutRecord FromSource(WorkItemRecord source)
    {
        LayoutRecord record = new LayoutRecord();
        record.SetName(source.GetCode());
        record.SetSize(source.GetId());
        record.SetPath(source.GetName());
        record.SetModifiedAt(source.GetCreatedAt());
        record.SetChecksum(source.GetDescription());
        record.SetMimeType(source.GetNumber());
        record.SetAuthor(source.GetTitle());
        // Display name is taken from the source status.
        record.SetDisplayName(source.GetStatus());
        record.SetCategory(source.GetName());
        record.SetVersion(AssetRuleModel.ParseItemCount(source.GetNumber()));
        return record;
    }

    public string GetDisplayName()
    {
        return displayName;
    }

    public void SetDisplayName(string value)
    {
        displayName = value;
    }

    /// <summary>
    /// Never set by FromSource, so new records start disabled.
    /// </summary>
    public bool IsEnabled()
    {
        return isEnabled;
    }

    public void SetIsEnabled(bool value)
    {
        isEnabled = value;
    }
}
