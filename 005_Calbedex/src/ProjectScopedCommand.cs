/// <summary>
/// Contract over ProjectPayload that adds the numeric id of the target project.
/// </summary>
internal sealed class ProjectScopedCommand : ContractBase<ProjectPayload>
{
    public long ProjectID;
}
