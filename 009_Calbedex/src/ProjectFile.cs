/*
 * A data-contract entity of EntityBase<ProjectFileInfo> holding a project file's IDs, name,
 * discipline, checksum and binary slot GUID. Every member is marked required, so the data contract
 * serializer rejects input that lacks any of them.
 */
using System.Runtime.Serialization;

internal sealed class ProjectFile : EntityBase<ProjectFileInfo>
{
    [DataMember(IsRequired = true)]
    public long ProjectId { get; set; }

    [DataMember(IsRequired=true)]
    public string FileId { get; set; }

    [DataMember(IsRequired = true)]
    public string NativeId { get; set; }

    [DataMember(IsRequired = true)]
    public string FileName { get; set; }

    [DataMember(IsRequired = true)]
    public long DisciplineId { get; set; }

    [DataMember(IsRequired = true)]
    public string CheckSum { get; set; }

    [DataMember(IsRequired = true)]
    public string BinarySlotGuid { get; set; }
}
