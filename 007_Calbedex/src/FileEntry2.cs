/// <summary>
/// Holds a file's name and its size in bytes, with plain get and set methods and no checks.
/// </summary>
public sealed class FileEntry2
{
	private long sizeBytes;

	private string fileName;

	public long GetSizeBytes()
	{
		return sizeBytes;
	}

	public void SetSizeBytes(long value)
	{
		sizeBytes = value;
	}

	public string GetFileName()
	{
		return fileName;
	}

	public void SetFileName(string value)
	{
		fileName = value;
	}
}
