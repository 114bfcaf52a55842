using System.Runtime.Serialization;

/// <summary>
/// Request entity whose response type is FileBatchResponse; ProjectId must be present when
/// serialized because the member is marked required.
/// </summary>
internal sealed class ProjectRef : EntityBase<FileBatchResponse>
{
    private long projectId;
    [DataMember(IsRequired = true)]
    public long ProjectId { get => projectId; set => projectId = value; }
}
