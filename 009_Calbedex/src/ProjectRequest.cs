/*
 * Request entity typed to a FileListResponse, carrying one project id that data-contract
 * serialization treats as required.
 */
using System.Runtime.Serialization;

internal sealed class ProjectRequest : EntityBase<FileListResponse>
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
