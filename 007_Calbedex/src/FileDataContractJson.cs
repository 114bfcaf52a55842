/*
 * Data contract with a required file identifier and project number, typed over RemoteFileInfo.
 */
using System.Runtime.Serialization;

internal sealed class FileDataContractJson : EntityBase<RemoteFileInfo>
{
    [DataMember(IsRequired = true)]
    public string FileId { get; set; }

    [DataMember(IsRequired = true)]
    public long ProjectId { get; set; }
}
