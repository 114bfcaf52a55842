/// <summary>
/// Base of the reply bodies that the platform's web API returns for an EntityBase request.
/// </summary>
internal abstract class FileOperationResult
{
}
