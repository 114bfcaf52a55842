/*
 * Adds a project ID, required in data contract serialization, to EntityBase<FilterSet>.
 */
using System.Runtime.Serialization;

internal sealed class ProjectRequest3 : EntityBase<FilterSet>
{
    [DataMember(IsRequired = true)]
    public long ProjectId { get; set; }
}
