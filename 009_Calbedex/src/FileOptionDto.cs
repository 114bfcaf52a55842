/// <summary>
/// Request to the platform's API that is answered with a FileOptionSetting.
/// </summary>
internal sealed class FileOptionDto : EntityBase<FileOptionSetting>
{
    public long ProjectId;
    public string FileId;
    public string FileName;
    public long DisciplineId;
}
