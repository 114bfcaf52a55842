/// <summary>
/// Request entity for one project ID, parameterized by ProjectInfoRequest.
/// </summary>
internal sealed class ProjectInfoQuery : EntityBase<ProjectInfoRequest> {
	public long ProjectID;
}
