/// <summary>
/// The platform's answer to a ProjectFile request.
/// </summary>
internal sealed class ProjectFileInfo : FileOperationResult
{
}
