/// <summary>
/// The platform's answer to a ProjectRecord request.
/// </summary>
internal sealed class ProjectKey : FileOperationResult
{
}
