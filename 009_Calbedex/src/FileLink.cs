/*
 * A file identifier and a project identifier, both required when serialized.
 */
using System.Runtime.Serialization;

internal sealed class FileLink : EntityBase<FileHashRecord>
{
    [DataMember(IsRequired = true)]
    public string FileId { get; set; }

    [DataMember(IsRequired = true)]
    public long ProjectId { get; set; }
}
