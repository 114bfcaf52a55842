/*
 * Handles export requests through the base upload controller and handler, and keeps the Revit
 * Document it was created with.
 */
using Autodesk.Revit.DB;

#nullable disable

internal sealed class ProjectRequestHandler : RequestHandlerBase<ExportRequest>
{
  private Document _document;

  public ProjectRequestHandler(
    Document document,
    UploadControllerBase controller,
    UploadHandler<ExportRequest> handler)
    : base(controller, handler)
  {
    this._document = document;
  }

  protected override bool TryGetError(out string message)
  {
    // Always returns true with an empty message.
    message = string.Empty;
    return true;
  }
}
