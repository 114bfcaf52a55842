/// <summary>
/// UploadChunk sends part of a larger blob. The offset is where this chunk starts and totalLength
/// is the size of the whole blob, so the chunks have to cover it without gaps.
/// </summary>
internal interface IBlobUploader
{
    void UploadBlob(byte[] data, string container, string name, string contentType);
    void UploadChunk(byte[] data, string container, string name, long offset, long totalLength, string contentType);
}
