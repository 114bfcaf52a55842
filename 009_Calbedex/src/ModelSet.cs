/// <summary>
/// The platform's answer to a FileReference request.
/// </summary>
internal sealed class ModelSet : FileOperationResult
{
}
