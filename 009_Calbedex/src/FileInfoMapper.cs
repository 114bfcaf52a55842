/// <summary>
/// Maps export options to a request file record, taking the file name, the folder id and the GUID
/// from its label, size and description. Null options give null.
/// </summary>
internal static class FileInfoMapper
{
	internal static RequestFileRecord ToFileInfo(this ExportOptions options)
	{
		if (options == null)
		{
			return null;
		}
		RequestFileRecord fileRecord = new RequestFileRecord();
		fileRecord.FileName = options.GetLabel();
		fileRecord.FolderID = options.GetSize();
		fileRecord.GUID = options.GetDescription();
		return fileRecord;
	}
}
