/*
 * Opens a zip file with UTF-8 entry names. The file is created when absent and updated when it
 * exists and Overwrite is false. Files are added by path until Close disposes the archive.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

internal sealed class ZipArchiveWriter
{
	private ZipArchive _createArchive;

	public ZipArchiveWriter(string Path, bool Overwrite)
	{
		if (Overwrite && File.Exists(Path))
		{
			File.Delete(Path);
		}

		if (!File.Exists(Path))
		{
			_createArchive = ZipFile.Open(Path, ZipArchiveMode.Create, new UTF8Encoding());
		}
		else
		{
			_createArchive = ZipFile.Open(Path, ZipArchiveMode.Update, new UTF8Encoding());
		}
	}

	public void Close()
	{
		if (_createArchive != null)
		{
			((IDisposable)_createArchive).Dispose();
		}

		_createArchive = null;
	}

	public void AddFileToArchive(string FileToWrite, string FileToWrite_RelPath)
	{
		// Must not be called after Close, which sets the archive to null.
		_createArchive.CreateEntryFromFile(FileToWrite, FileToWrite_RelPath, CompressionLevel.Optimal);
	}
}
