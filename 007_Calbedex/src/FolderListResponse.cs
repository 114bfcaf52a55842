/// <summary>
/// File operation result that holds the folders it returns.
/// </summary>
internal sealed class FolderListResponse : FileOperationResult {
	public System.Collections.Generic.List<FolderInfo> Folders;
}
