/*
 * A ProjectNodeBase that holds one UserAccount through a plain get/set property, without checks.
 */
#pragma warning disable
#nullable disable
internal sealed class ProjectReference2 : ProjectNodeBase
{
    private UserAccount project;

    public UserAccount Project
    {
        get
        {
            return project;
        }
        set
        {
            project = value;
        }
    }
}
