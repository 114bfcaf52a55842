/*
 * Carries a file identifier and its hash alongside the inherited operation result.
 */
using Autodesk.Revit.DB;

internal sealed class FileHashRecord : OperationResult
{
    public string FileId { get; set; }

    public string Hash { get; set; }
}
