/*
 * Holds the data for a file upload call whose create operation returns a FileCreateResponse; every
 * property is a required data member, so serialization fails if any is missing.
 */
using System.Runtime.Serialization;

internal sealed class FileUploadRequest : BIM360_Create<FileCreateResponse>
{
	[DataMember(IsRequired = true)]
	public long ProjectId { get; set; }

	[DataMember(IsRequired = true)]
	public string FileId { get; set; }

	[DataMember(IsRequired = true)]
	public string NativeId { get; set; }

	[DataMember(IsRequired = true)]
	public string FileName { get; set; }

	[DataMember(IsRequired = true)]
	public long DisciplineId { get; set; }

	[DataMember(IsRequired = true)]
	public string CheckSum { get; set; }

	/// <summary>
	/// Stored as a string rather than a Guid, so its format is not checked here.
	/// </summary>
	[DataMember(IsRequired = true)]
	public string BinarySlotGuid { get; set; }
}
