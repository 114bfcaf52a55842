/// <summary>
/// Response wrapper for a single project.
/// </summary>
internal sealed class ProjectInfoRequest : ContentBase {
	public UserProfile Project;
}
