/// <summary>
/// Handles an upload of items given a column handler and an upload context.
/// </summary>
internal interface IUploadHandler
{
    void HandleUpload(ICustomColumnHandler columnHandler, UploadContext context, List<UploadItem> items);
}
