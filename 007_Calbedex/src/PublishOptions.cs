/// <summary>
/// Publish settings: an enabled flag, files, comment threads and an output path.
/// </summary>
internal sealed class PublishOptions {
	public bool IsEnabled;
	public System.Collections.Generic.List<FileItem> Files;
	public System.Collections.Generic.List<CommentThread> Comments;
	public string OutputPath;
}
