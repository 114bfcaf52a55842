/// <summary>
/// Derives from BaseEntity and carries one ProjectAccess value.
/// </summary>
internal sealed class ProjectPayload : BaseEntity
{
    public ProjectAccess Project;
}
