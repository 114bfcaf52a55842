/// <summary>
/// Extends FileOperationResult with a settable UserProfile exposed as Project.
/// </summary>
internal sealed class ProjectContext : FileOperationResult {
    private UserProfile project;
    public UserProfile Project {
        get {
            return project;
        }
        set {
            project = value;
        }
    }
}
