internal sealed class LayoutRecord : FileRecord
{
    private string displayName;
    private bool isEnabled;

    /// <summary>
    /// Copies fields across with different names; GetFileName fills both path and category, and
    /// GetGeometrySelection feeds mime type and version.
    /// </summary>
    public static LayoutRecord FromSource(WorkItemRecord source)
    {
        LayoutRecord record = new LayoutRecord();
        record.SetName(source.GetModelExternalId());
        record.SetSize(source.GetId());
        record.SetPath(source.GetFileName());
        record.SetModifiedAt(source.GetUploadDate());
        record.SetChecksum(source.GetPackagePath());
        record.SetMimeType(source.GetGeometrySelection());
        record.SetAuthor(source.GetFileExternalId());
        // Display name is taken from the source bounding volume.
        record.SetDisplayName(source.GetBoundingVolume());
        record.SetCategory(source.GetFileName());
        record.SetVersion(AssetRuleModel.ParseItemCount(source.GetGeometrySelection()));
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
