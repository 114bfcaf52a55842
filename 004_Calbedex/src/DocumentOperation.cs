/*
 * Wraps a Revit document as an upload job on the shared base, whose input step always succeeds
 * with an empty string.
 */
using Autodesk.Revit.DB;

internal sealed class DocumentOperation : UploadJobBase<Payload>
{
    private Autodesk.Revit.DB.Document document;

    public DocumentOperation(Autodesk.Revit.DB.Document document, ExecutionContext context, Dispatcher<Payload> dispatcher)
        : base(context, dispatcher)
    {
        this.document = document;
    }

    protected override bool TryGetInput(out string input)
    {
        input = string.Empty;
        return true;
    }
}
