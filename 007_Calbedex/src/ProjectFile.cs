/*
 * Data record for a file within a project: numeric project and discipline ids, a string file id
 * and the file name, each a DataMember with IsRequired set.
 */
using System.Runtime.Serialization;

internal sealed class ProjectFile : EntityBase<ProjectRecord2>
{
    [DataMember(IsRequired = true)]
    public long ProjectId { get; set; }

    [DataMember(IsRequired = true)]
    public string FileId { get; set; }

    [DataMember(IsRequired = true)]
    public string FileName { get; set; }

    [DataMember(IsRequired = true)]
    public long DisciplineId { get; set; }
}
