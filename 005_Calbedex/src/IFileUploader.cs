/// <summary>
/// Uploads content in one piece, or as chunks placed by offset within a known total length under an
/// upload id.
/// </summary>
internal interface IFileUploader
{
    void UploadFile(byte[] content, string fileName, string contentType, string uploadId);
    void UploadChunk(byte[] content, string fileName, string contentType, long offset, long totalLength, string uploadId);
}
