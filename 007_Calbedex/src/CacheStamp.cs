using System;

/// <summary>
/// Holds an elapsed tick count and an optional last-access time; both start unset (zero and null).
/// </summary>
public sealed class CacheStamp
{
	private long elapsedTicks = 0L;

	private DateTime? lastAccessed = null;

	public long GetElapsedTicks()
	{
		return elapsedTicks;
	}

	public void SetElapsedTicks(long value)
	{
		elapsedTicks = value;
	}

	public DateTime? GetLastAccessed()
	{
		return lastAccessed;
	}

	public void SetLastAccessed(DateTime? value)
	{
		lastAccessed = value;
	}
}
