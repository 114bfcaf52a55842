/// <summary>
/// File operation result carrying the UserProfile of one project.
/// </summary>
internal sealed class ProjectInfoRequest : FileOperationResult {
	public UserProfile Project;
}
