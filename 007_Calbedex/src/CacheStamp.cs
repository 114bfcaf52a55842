using System;

/// <summary>
/// Holds an uncommitted model's id and optional upload date; both start unset (zero and null).
/// </summary>
public sealed class CacheStamp
{
	private long modelId = 0L;

	private DateTime? uploadedDate = null;

	public long GetModelId()
	{
		return modelId;
	}

	public void SetModelId(long value)
	{
		modelId = value;
	}

	public DateTime? GetUploadedDate()
	{
		return uploadedDate;
	}

	public void SetUploadedDate(DateTime? value)
	{
		uploadedDate = value;
	}
}
