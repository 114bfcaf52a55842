/*
 * Carries an export result and file name, writing the password onto the result itself.
 */
using System;

internal sealed class FileEventArgs : EventArgs
{
	private ExportResult file;

	private string fileNameValue;

	public FileEventArgs(ExportResult result, string password = "", string fileName = "")
	{
		SetFile(result);
		FileName = fileName;
		result.poc = password;
		// An empty password leaves poe as it was; any other value, null included, sets it true.
		if (password != string.Empty)
		{
			result.poe = true;
		}
	}

	public ExportResult GetFile()
	{
		return file;
	}

	public void SetFile(ExportResult value)
	{
		file = value;
	}

	public string FileName
	{
		get
		{
			return fileNameValue;
		}
		set
		{
			fileNameValue = value;
		}
	}
}
