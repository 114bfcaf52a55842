/*
 * Request body for uploading one file, carrying the project and discipline IDs, the file, native
 * and binary slot identifiers, the file name and the checksum. Every property is a DataMember with
 * IsRequired set, so data contract deserialization fails when any of them is absent.
 */
using System.Runtime.Serialization;

internal sealed class FileUploadRequest : EntityBase<FileUploadRecord>
{
    [DataMember(IsRequired = true)]
    public long ProjectId
    {
        get;
        set;
    }

    [DataMember(IsRequired = true)]
    public string FileId
    {
        get;
        set;
    }

    [DataMember(IsRequired = true)]
    public string NativeId
    {
        get;
        set;
    }

    [DataMember(IsRequired = true)]
    public string FileName
    {
        get;
        set;
    }

    [DataMember(IsRequired = true)]
    public long DisciplineId
    {
        get;
        set;
    }

    [DataMember(IsRequired = true)]
    public string CheckSum
    {
        get;
        set;
    }

    [DataMember(IsRequired = true)]
    public string BinarySlotGuid
    {
        get;
        set;
    }
}
