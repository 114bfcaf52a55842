/*
 * Upload presenter over ModelFilter that keeps a Revit Document and whose precondition check
 * always passes with an empty message.
 */
using Autodesk.Revit.DB;

internal sealed class ElementLoader : UploadPresenterBase<ModelFilter>
{
    private Document _document;

    public ElementLoader(Document document, UploadPluginBase plugin, UploadProcessor<ModelFilter> processor)
        : base(plugin, processor)
    {
        _document = document;
    }

    protected override bool CheckPreconditions(out string message)
    {
        message = string.Empty;
        return true;
    }
}
