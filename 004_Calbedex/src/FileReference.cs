/*
 * Holds a file identifier and a numeric project id, both marked as required data members for
 * serialization.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

internal sealed class FileReference : EntityBase<FileReferenceValidator>
{
	#region fields
	string file_id;
	long mProjectID;
	#endregion
	[DataMember(IsRequired = true)]
	public string FileId
	{
		get { return file_id; }
		set { file_id = value; }
	}

	[DataMember(IsRequired = true)]
	public long ProjectId
	{
		get { return mProjectID; }
		set { mProjectID = value; }
	}
}
