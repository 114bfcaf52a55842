/*
 * Opens a zip file for adding entries, first deleting it when overwrite is requested. Otherwise it
 * updates an existing archive or creates a new one, with UTF-8 entry names. Entries are copied
 * from disk with optimal compression. Close disposes the archive, which writes it out; adding
 * after Close throws because the archive is null.
 */
using System.IO;
using System.IO.Compression;
using System.Text;

internal sealed class ZipArchiveWriter
{
    private ZipArchive _archive;

    public ZipArchiveWriter(string zipFileName, bool overwriteZipIfExists)
    {
        if (overwriteZipIfExists) { if (File.Exists(zipFileName)) { File.Delete(zipFileName); } }

        if (File.Exists(zipFileName))
        {
            _archive = ZipFile.Open(zipFileName, ZipArchiveMode.Update, new UTF8Encoding());
        }
        else
        {
            _archive = ZipFile.Open(zipFileName, ZipArchiveMode.Create, new UTF8Encoding());
        }
    }

    public void Close()
    {
        if (_archive != null) { _archive.Dispose(); }
        _archive = null;
    }

    public void AddFileEntry(string sourcePath, string targetPath)
    {
        _archive.CreateEntryFromFile(sourcePath, targetPath, CompressionLevel.Optimal);
    }
}
