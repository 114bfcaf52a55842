/*
 * Maps a FolderInfo to a BoxFolder and returns null for null input. Ids are cast to EntityId, and
 * the two long lists become EntityId lists.
 */
#nullable disable

internal static class ItemDtoMapper
{
  internal static BoxFolder ToDto(FolderInfo src)
  {
    if (src == null)
      return (BoxFolder) null;
    return new BoxFolder()
    {
      Name = src.Name,
      CanWrite = src.CanWrite,
      Id = (EntityId) src.ID,
      ParentId = src.ParentID.HasValue ? new EntityId?((EntityId) src.ParentID.GetValueOrDefault()) : new EntityId?(),
      Requirements = EntityIdExtensions.LongListToEntityIds(src.RequiredDrawingMetadata),
      Sheets = EntityIdExtensions.LongListToEntityIds(src.RequiredModelMetadata)
    };
  }
}
