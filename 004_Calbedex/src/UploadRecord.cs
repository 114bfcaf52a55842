/*
 * Carries the data of one upload as plain properties: four long IDs, a filename and a list of
 * metadata entries. Each has a private backing field with no checks, so the IDs default to 0 and
 * the filename and list to null.
 */
using System.Collections.Generic;

internal sealed class UploadRecord
{
	private long buildingModelId;

	private long buildingModelBaseId;

	private long folderId;

	private long uploadLogId;

	private string filename;

	private List<MetadataEntry> properties;

	public long BuildingModelID
	{
		get
		{
			return buildingModelId;
		}
		set
		{
			buildingModelId = value;
		}
	}

	public long BuildingModelBaseID
	{
		get
		{
			return buildingModelBaseId;
		}
		set
		{
			buildingModelBaseId = value;
		}
	}

	public long FolderID
	{
		get
		{
			return folderId;
		}
		set
		{
			folderId = value;
		}
	}

	public long UploadLogID
	{
		get
		{
			return uploadLogId;
		}
		set
		{
			uploadLogId = value;
		}
	}

	public string Filename
	{
		get
		{
			return filename;
		}
		set
		{
			filename = value;
		}
	}

	public List<MetadataEntry> Properties
	{
		get
		{
			// Returns the stored list itself, so a caller's edits to it change this record.
			return properties;
		}
		set
		{
			properties = value;
		}
	}
}
