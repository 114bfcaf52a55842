/*
 * Opens a zip archive at a path, creating a new one or updating an existing one with UTF-8 entry
 * names, and adds files from disk as optimally compressed entries until Close releases it.
 */
using System.IO;
using System.IO.Compression;
using System.Text;

internal sealed class ZipArchiveWriter2
{
	private ZipArchive archive;

	public ZipArchiveWriter2(string path, bool overwrite)
	{
		// With overwrite, the old file is deleted first, so the Create branch below starts a fresh
		// archive.
		if (overwrite && File.Exists(path))
		{
			File.Delete(path);
		}
		if (!File.Exists(path))
		{
			archive = ZipFile.Open(path, ZipArchiveMode.Create, new UTF8Encoding());
		}
		else
		{
			archive = ZipFile.Open(path, ZipArchiveMode.Update, new UTF8Encoding());
		}
	}

	/// <summary>
	/// Calling Close again does nothing because the field is cleared; AddFile needs the archive to
	/// still be open.
	/// </summary>
	public void Close()
	{
		if (archive != null)
		{
			archive.Dispose();
		}
		archive = null;
	}

	public void AddFile(string sourceFileName, string entryName)
	{
		ZipFileExtensions.CreateEntryFromFile(archive, sourceFileName, entryName, CompressionLevel.Optimal);
	}
}
