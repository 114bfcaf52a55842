/*
 * Carries a required 64-bit project id as a serializable entity, with the alias supplying
 * FileListResponse as the EntityBase type argument.
 */
using WallMapping = FileListResponse;
using System.Runtime.Serialization;
using System.ServiceModel;

internal sealed class ProjectIdContract : EntityBase<WallMapping>
{
    [DataMember(IsRequired = true)]
    public long ProjectId
    {
        get
        {
            return this.projectId;
        }
        set
        {
            this.projectId = value;
        }
    }

    private long projectId;
}
