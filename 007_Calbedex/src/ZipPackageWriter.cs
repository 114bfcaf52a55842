/*
 * Opens a zip file with UTF-8 entry names, adds files to it as entries, and closes it.
 */
using System.IO;
using System.IO.Compression;
using System.Text;

public sealed class ZipPackageWriter
{
	private ZipArchive archive;

	public ZipPackageWriter(string path, bool overwrite)
	{
		if (overwrite && File.Exists(path))
		{
			File.Delete(path);
		}
		// After an overwrite delete, a new archive is created. Without overwrite, an existing file
		// is opened in Update mode, so new entries are added to it.
		if (!File.Exists(path))
		{
			archive = ZipFile.Open(path, ZipArchiveMode.Create, new UTF8Encoding());
		}
		else
		{
			archive = ZipFile.Open(path, ZipArchiveMode.Update, new UTF8Encoding());
		}
	}

	public void Close()
	{
		if (archive != null)
		{
			archive.Dispose();
		}
		// The field is set to null after disposing, so a second call to Close does nothing.
		archive = null;
	}

	public void AddFile(string sourcePath, string entryName)
	{
		ZipFileExtensions.CreateEntryFromFile(archive, sourcePath, entryName, CompressionLevel.Optimal);
	}
}
