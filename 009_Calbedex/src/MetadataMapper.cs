/// <summary>
/// Copies a FolderNode into a FolderRecord, returning null for a null node. A missing parent id
/// stays null rather than becoming a default id. The required drawing and model metadata are
/// converted through ValueConversionExtensions.ToValueList.
/// </summary>
internal static class MetadataMapper
{
    internal static FolderRecord ToRecord(FolderNode node)
    {
        if (node == null)
        {
            return null;
        }

        FolderRecord record = new FolderRecord();
        record.SetName(node.Name);
        record.SetHasWritePermission(node.CanWrite);
        record.SetId((Identifier2)node.ID);

        long? parentId = node.ParentID;
        Identifier2? parent = parentId.HasValue
            ? (Identifier2)parentId.GetValueOrDefault()
            : default(Identifier2?);
        record.SetParentId(parent);

        record.SetDrawingMetaData(ValueConversionExtensions.ToValueList(node.RequiredDrawingMetadata));
        record.SetModelMetaData(ValueConversionExtensions.ToValueList(node.RequiredModelMetadata));
        return record;
    }
}
