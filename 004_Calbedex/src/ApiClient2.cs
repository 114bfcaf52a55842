/// <summary>
/// Builds and sends server requests for posting fields and uploading files, whole or in chunks.
/// Each public method asks CreateRequest for a request carrying an action name and the current
/// ApiVersion, chains named form values onto it with With and WithFile, and hands it to the
/// inherited Send. Chunk uploads carry the same key and name as whole-file uploads, plus an offset
/// and a length.
/// </summary>
internal class ApiClient2 : StorageErrors
{
	/// <summary>
	/// Stamped into every request built by CreateRequest, so changing it affects all calls made
	/// after the change.
	/// </summary>
	protected int ApiVersion = 1;

	public ApiClient2(string address, string token = null) : base(address, token, false)
	{
	}

	protected StorageErrors.ServerRequest CreateRequest(string action)
	{
		return new StorageErrors.ServerRequest(action, ApiVersion);
	}

	public void PostField(string name, string key)
	{
		Send(CreateRequest(StringTable.Get(-1170373332))
			.With(StringTable.Get(-1170373328), name)
			.With(StringTable.Get(-1170373375), key));
	}

	public void UploadFile(byte[] data, string key, string name, string label)
	{
		Send(CreateRequest(StringTable.Get(-1170373358))
			.WithFile(StringTable.Get(-1170373276), data)
			.With(StringTable.Get(-1170373375), key)
			.With(StringTable.Get(-1170373328), name)
			.With(StringTable.Get(-1170373259), label));
	}

	/// <summary>
	/// The offset and length are passed through unchanged as longs; nothing here checks them
	/// against the size of data.
	/// </summary>
	public void UploadChunk(byte[] data, string key, string name, long offset, long length)
	{
		Send(CreateRequest(StringTable.Get(-1170373306))
			.WithFile(StringTable.Get(-1170373276), data)
			.With(StringTable.Get(-1170373375), key)
			.With(StringTable.Get(-1170373328), name)
			.With(StringTable.Get(-1170373291), offset)
			.With(StringTable.Get(-1170373208), length));
	}

	public void UploadChunkWithLabel(byte[] data, string key, string name, long offset, long length, string label)
	{
		Send(CreateRequest(StringTable.Get(-1170373192))
			.WithFile(StringTable.Get(-1170373276), data)
			.With(StringTable.Get(-1170373375), key)
			.With(StringTable.Get(-1170373328), name)
			.With(StringTable.Get(-1170373291), offset)
			.With(StringTable.Get(-1170373208), length)
			.With(StringTable.Get(-1170373259), label));
	}
}
