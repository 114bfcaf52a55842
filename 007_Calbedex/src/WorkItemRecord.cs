/*
 * Carries the identifiers, file and package details, upload time and model-related data for one
 * work item between other parts of the program; it only stores values and does no work of its own.
 */
using System;

/// <summary>
/// Mutable record with get/set pairs and no validation. buildingId is the only nullable field;
/// uploadDate defaults to DateTime.MinValue until set.
/// </summary>
public sealed class WorkItemRecord
{
	/// <summary>
	/// Reads 0 until SetId is called.
	/// </summary>
	private long id;

	/// <summary>
	/// Null means no building is set; unlike id, it can tell a missing value apart from 0.
	/// </summary>
	private long? buildingId;

	/// <summary>
	/// Stored exactly as given, so it may be null or empty.
	/// </summary>
	private string fileName;

	private CacheStamp uncommittedModelInfo;

	private string modelExternalId;

	private DateTime uploadDate;

	private string packagePath;

	private string geometrySelection;

	private string fileExternalId;

	/// <summary>
	/// Kept as plain text; this class neither parses nor checks its format.
	/// </summary>
	private string boundingVolume;

	/// <summary>
	/// Returned as the same reference that was set.
	/// </summary>
	private TextValues drawingInfo;

	public long GetId()
	{
		return id;
	}

	public void SetId(long value)
	{
		id = value;
	}

	public long? GetBuildingId()
	{
		return buildingId;
	}

	public void SetBuildingId(long? value)
	{
		buildingId = value;
	}

	public string GetFileName()
	{
		return fileName;
	}

	public void SetFileName(string value)
	{
		fileName = value;
	}

	public CacheStamp GetUncommittedModelInfo()
	{
		return uncommittedModelInfo;
	}

	public void SetUncommittedModelInfo(CacheStamp value)
	{
		uncommittedModelInfo = value;
	}

	public string GetModelExternalId()
	{
		return modelExternalId;
	}

	public void SetModelExternalId(string value)
	{
		modelExternalId = value;
	}

	public DateTime GetUploadDate()
	{
		return uploadDate;
	}

	public void SetUploadDate(DateTime value)
	{
		uploadDate = value;
	}

	public string GetPackagePath()
	{
		return packagePath;
	}

	public void SetPackagePath(string value)
	{
		packagePath = value;
	}

	public string GetGeometrySelection()
	{
		return geometrySelection;
	}

	public void SetGeometrySelection(string value)
	{
		geometrySelection = value;
	}

	public string GetFileExternalId()
	{
		return fileExternalId;
	}

	public void SetFileExternalId(string value)
	{
		fileExternalId = value;
	}

	public string GetBoundingVolume()
	{
		return boundingVolume;
	}

	public void SetBoundingVolume(string value)
	{
		boundingVolume = value;
	}

	public TextValues GetDrawingInfo()
	{
		return drawingInfo;
	}

	public void SetDrawingInfo(TextValues value)
	{
		drawingInfo = value;
	}
}
