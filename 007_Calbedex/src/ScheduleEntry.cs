/*
 * Flattens an upload and a file record into one schedule entry: the start comes from the file's
 * deadline, the end from the upload's parent id, the label from the file, and the items are copied
 * from the file's item list. Either input may be null, and the values that depend on it then stay
 * null.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class ScheduleEntry {
    private long? startTicks;
    private long? endTicks;
    private string label;
    private System.Collections.Generic.List<ItemMetadata> items;

    public ScheduleEntry(UploadItem upload, FileRecord2 file) {
        this.SetStartTicks(file?.uoj != null ? EntityIdExtensions.ToNullableLong(file.uoj.Deadline) : null);
        this.SetEndTicks(upload != null ? EntityIdExtensions.ToNullableLong(upload.ParentId()) : null);
        this.SetLabel(file?.uog);
        // Null items are dropped and each remaining one is copied field by field into a new
        // ItemMetadata, with GetUser cast to long. If the file, its uoj or the item list is null,
        // items stays null rather than becoming an empty list.
        this.SetItems(file?.uoj?.GetItems()?.Where(u => u != null).Select(t => {
            ItemMetadata item = new ItemMetadata();
            item.SetItemId((long)t.GetUser());
            item.SetTitle(t.GetDisplayName());
            item.SetModifiedDate(t.GetLastSyncDate());
            item.SetProperties(t.GetKeyValue());
            return item;
        }).ToList<ItemMetadata>());
    }

    public long? GetStartTicks() {
        return this.startTicks;
    }

    public void SetStartTicks(long? value) {
        this.startTicks = value;
    }

    public long? GetEndTicks() {
        return this.endTicks;
    }

    public void SetEndTicks(long? value) {
        this.endTicks = value;
    }

    public string GetLabel() {
        return this.label;
    }

    public void SetLabel(string value) {
        this.label = value;
    }

    public System.Collections.Generic.List<ItemMetadata> GetItems() {
        return this.items;
    }

    public void SetItems(System.Collections.Generic.List<ItemMetadata> value) {
        this.items = value;
    }
}
