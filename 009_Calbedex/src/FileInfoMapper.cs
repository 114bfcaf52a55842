internal static class FileInfoMapper
{
	/// <summary>
	/// A null options object maps to a null record rather than an empty one.
	/// </summary>
	internal static FileRecord ToFileInfo(this ExportOptions options)
	{
		if (options == null)
		{
			return null;
		}
		FileRecord fileRecord = new FileRecord();
		fileRecord.FileName = options.GetLabel();
		// The size value is stored in FolderID and the description in GUID.
		fileRecord.FolderID = options.GetSize();
		fileRecord.GUID = options.GetDescription();
		return fileRecord;
	}
}
