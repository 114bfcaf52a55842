/// <summary>
/// The platform's answer to a project folder request.
/// </summary>
internal sealed class DrawingRecord : FileOperationResult
{
}
