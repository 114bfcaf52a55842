/// <summary>
/// The signed-in user's cached platform settings that the build configuration reads first: the
/// service URL and the build hash (either may be empty, and the configuration then falls back to
/// its release track).
/// </summary>
public interface ConfigProvider
{
    string GetServiceUrl();

    string GetBuildHash();

    /// <summary>
    /// The data source of the user's current project on the user's server, or null when there is
    /// none.
    /// </summary>
    IProjectDataSource LoadCurrentProject();

    /// <summary>
    /// Switches to the server of the given category (the key the linked issues are listed under).
    /// </summary>
    void Load(string category);

    /// <summary>
    /// The issues of every server, each under its server's key; loaded is false when no server
    /// answered.
    /// </summary>
    System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, IIssueRecord>> GetLinkedIssues(out bool loaded);
}
