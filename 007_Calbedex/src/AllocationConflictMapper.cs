/// <summary>
/// Maps an allocation conflict to an Attachment, copying ConflictingModelId as the item id and
/// ExternalId as the label; null yields null.
/// </summary>
internal static class AllocationConflictMapper
{
    public static Attachment ToConflictRecord(this ViewModels.AllocationConflict conflict)
    {
        if (conflict == null) return null;
        Attachment attachment = new Attachment();
        attachment.SetItemId(conflict.ConflictingModelId);
        attachment.SetItemLabel(conflict.ExternalId);
        return attachment;
    }
}
