/// <summary>
/// The platform's answer to a ReportRequest.
/// </summary>
internal sealed class ReportRecord : FileOperationResult
{
}
