/// <summary>
/// Response carrying a single UserProfile in its Project field.
/// </summary>
internal sealed class ProjectResponse : aib
{
    public UserProfile Project;
}
