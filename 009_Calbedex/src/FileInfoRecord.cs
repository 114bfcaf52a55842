using System;

/// <summary>
/// Holds an uncommitted model's id and upload date; the date is null when it is not known.
/// </summary>
public sealed class FileInfoRecord
{
	private long modelId;
	private DateTime? uploadedDate;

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
