/// <summary>
/// Request to the platform's API that is answered with a FileOptionSetting.
/// </summary>
internal sealed class FileOptionDto : EntityBase<FileOptionSetting>
{
}
