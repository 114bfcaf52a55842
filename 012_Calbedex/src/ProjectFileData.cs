/*
 * Holds the identifying, naming, discipline and checksum fields of one project file for
 * serialization. Each of its seven properties is marked as a required DataMember.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

internal sealed class ProjectFileData : EntityBase<ProjectFileInfo>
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
    [DataMember(IsRequired = true)]
    public string BinarySlotGuid { get; set; }
}
