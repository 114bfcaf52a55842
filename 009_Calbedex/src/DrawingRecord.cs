/// <summary>
/// The platform's answer to a project folder request.
/// </summary>
internal sealed class DrawingRecord : FileOperationResult
{
    public long? FolderID;
    public System.Collections.Generic.List<SolteNex.ModelDescriptor> Files;
}
