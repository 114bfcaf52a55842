/// <summary>
/// Base of a response that the platform's API sends back for an EntityBase request.
/// </summary>
internal abstract class FileOperationResult
{
}
