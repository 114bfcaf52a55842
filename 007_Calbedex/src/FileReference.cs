/*
 * Pairs a file id with a project id; both are data members that serialization marks as required.
 */
using System.Runtime.Serialization;

internal sealed class FileReference : EntityBase<FilePayload>
{
    private string fileId;
    private long projectId;

    [DataMember(IsRequired = true)]
    public string FileId { get => fileId; set => fileId = value; }

    [DataMember(IsRequired = true)]
    public long ProjectId { get => projectId; set => projectId = value; }
}
