/*
 * Meets IFileUploader by passing each call on unchanged to one bgj built from the endpoint and
 * optional timeout. Whole files go to AddFile and pieces go to AddChunkedFileWithId.
 */
using System;

internal sealed class FileUploadAdapter : IFileUploader
{
    private readonly bgj uploader;

    public FileUploadAdapter(string endpoint, TimeSpan? timeout = default)
    {
        uploader = new bgj(endpoint, timeout);
    }

    public void UploadFile(byte[] data, string fileName, string first, string second)
    {
        uploader.AddFile(data, fileName, first, second);
    }

    public void UploadFileChunk(byte[] data, string fileName, string first, long offset, long total, string last)
    {
        uploader.AddChunkedFileWithId(data, fileName, first, offset, total, last);
    }
}
