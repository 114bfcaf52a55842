/*
 * Supplies records, attachments and markers as an item collector. GetItems returns the attachment
 * list by reference, and CountItems looks up a record's count. HasChanges and GetFields read
 * Markers, which must be assigned first, because LINQ throws on a null source.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class ReportDataSource : IItemCollector
{
    private List<IFileNode> attachments;

    public List<RecordItem> Records { get; set; }

    public List<IFileNode> GetAttachments()
    {
        return attachments;
    }

    public void SetAttachments(List<IFileNode> value)
    {
        attachments = value;
    }

    public List<CadBoxFilter> Markers { get; set; }

    public List<IFileNode> GetItems()
    {
        return GetAttachments();
    }

    public int CountItems(EntityId id)
    {
        // Ids are compared as long; a null Records list or no matching record yields -1.
        var record = Records?.FirstOrDefault(c => (long)c.Id == (long)id);

        return record?.Count ?? -1;
    }

    public bool HasChanges()
    {
        return Markers.Any(c => c.GetIsEnabled());
    }

    public List<IProjectSettings> GetFields()
    {
        return Markers.Cast<IProjectSettings>().ToList();
    }
}
