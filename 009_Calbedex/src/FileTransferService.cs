/*
 * Exposes IBlobUploader over one TimedElementRule built from a base address and optional timeout,
 * sending whole uploads to AddFile and chunked ones to AddChunkedFileWithId.
 */
using System;

internal sealed class FileTransferService : IBlobUploader
{
	private readonly TimedElementRule transfer;

	public FileTransferService(string baseAddress, TimeSpan? timeout = null)
	{
		// A null timeout is passed on as is.
		transfer = new TimedElementRule(baseAddress, timeout);
	}

	public void UploadBlob(byte[] data, string location, string fileName, string contentType)
	{
		transfer.AddFile(data, location, fileName, contentType);
	}

	public void UploadChunk(byte[] data, string location, string fileName, long offset, long totalLength, string contentType)
	{
		transfer.AddChunkedFileWithId(data, location, fileName, offset, totalLength, contentType);
	}
}
