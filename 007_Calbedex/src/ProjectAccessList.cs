/// <summary>
/// File operation result that lists user profiles in AccessibleProjects.
/// </summary>
internal sealed class ProjectAccessList : FileOperationResult {
	public System.Collections.Generic.List<UserProfile> AccessibleProjects;
}
