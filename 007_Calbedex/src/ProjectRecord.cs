/*
 * Adds a ProjectId to EntityBase. IsRequired makes data contract deserialization fail when the
 * member is absent.
 */
using System.Runtime.Serialization;

internal sealed class ProjectRecord : EntityBase<UserDisciplineResult>
{
	private long projectId;

	[DataMember(IsRequired = true)]
	public long ProjectId
	{
		get
		{
			return projectId;
		}
		set
		{
			projectId = value;
		}
	}
}
