using System;

/// <summary>
/// Holds file size and last write time; the time is null when it is not known.
/// </summary>
public sealed class FileInfoRecord
{
	private long byteCount;
	private DateTime? lastWriteTime;

	public long GetByteCount()
	{
		return byteCount;
	}

	public void SetByteCount(long value)
	{
		byteCount = value;
	}

	public DateTime? GetLastWriteTime()
	{
		return lastWriteTime;
	}

	public void SetLastWriteTime(DateTime? value)
	{
		lastWriteTime = value;
	}
}
