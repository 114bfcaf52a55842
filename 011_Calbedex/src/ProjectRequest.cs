/// <summary>
/// Request that carries a project id, typed through its generic base.
/// </summary>
internal sealed class ProjectRequest : aee<alv>
{
    public long ProjectID;
}
