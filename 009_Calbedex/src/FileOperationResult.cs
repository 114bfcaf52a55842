/// <summary>
/// Base of a response that the platform's API sends back for an EntityBase request.
/// </summary>
public abstract class FileOperationResult
{
}
