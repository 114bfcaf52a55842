/*
 * Export task for model settings that holds a Revit document and whose validation always passes,
 * setting the message to an empty string.
 */
using Autodesk.Revit.DB;

internal sealed class RevitDocumentValidator : ExportTask<ModelSettings>
{
    private Autodesk.Revit.DB.Document _document;

    public RevitDocumentValidator(Autodesk.Revit.DB.Document document, UploadCoordinator coordinator, UploadWorkflowBase<ModelSettings> workflow)
        : base(coordinator, workflow)
    {
        _document = document;
    }

    protected override bool TryValidate(out string message) {
        message = string.Empty;
        return true;
    }
}
