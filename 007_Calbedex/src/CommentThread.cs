/// <summary>
/// Comment thread data: author, subject, body, status and the print layouts attached to it.
/// </summary>
internal sealed class CommentThread {
	public string Author;
	public string Subject;
	public string Body;
	public System.Collections.Generic.List<PrintLayout> Layouts;
	public ThreadStatus Status;
}
