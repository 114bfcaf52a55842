/// <summary>
/// Entity over FlowSettings that adds a settable numeric ProjectID.
/// </summary>
internal sealed class ProjectContext2 : EntityBase<FlowSettings>
{
    public long ProjectID { get; set; }
}
