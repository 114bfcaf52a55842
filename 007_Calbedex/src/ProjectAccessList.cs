/// <summary>
/// The projects the user can access.
/// </summary>
internal sealed class ProjectAccessList : ContentBase {
	public System.Collections.Generic.List<UserProfile> AccessibleProjects;
}
