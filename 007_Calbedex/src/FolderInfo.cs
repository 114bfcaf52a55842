/// <summary>
/// Folder record with an ID, an optional parent ID, a name and a write flag, plus two lists of
/// required metadata IDs, one for drawings and one for models.
/// </summary>
internal sealed class FolderInfo {
	public long ID;
	public System.Nullable<long> ParentID;
	public string Name;
	public bool CanWrite;
	public System.Collections.Generic.List<long> RequiredDrawingMetadata;
	public System.Collections.Generic.List<long> RequiredModelMetadata;
}
