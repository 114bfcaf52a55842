/// <summary>
/// Sealed validator for FileUploadItem that adds nothing to ValidatorBase.
/// </summary>
internal sealed class DefaultStore : ValidatorBase<FileUploadItem>
{
}
