/*
 * Holds a file id and a project id as a data contract entity; both members are marked required for
 * serialization.
 */
using System.Runtime.Serialization;

internal sealed class FileReference : EntityBase<ModelSet>
{
	private string fileId;

	private long projectId;

	[DataMember(IsRequired = true)]
	public string FileId
	{
		get
		{
			return fileId;
		}
		set
		{
			fileId = value;
		}
	}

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
