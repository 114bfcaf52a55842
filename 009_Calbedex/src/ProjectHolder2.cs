/// <summary>
/// Entity over FlowSettings that adds only a stored, unchecked project ID.
/// </summary>
internal sealed class ProjectHolder2 : EntityBase<FlowSettings>
{
    private long projectId;

    public long ProjectID { get => projectId; set => projectId = value; }
}
