using System.IO;
using System.IO.Compression;

/// <summary>
/// Wraps a zip archive that must be closed to finish writing the file.
/// </summary>
public sealed class ZipArchiveWriter
{
    private ZipArchive _archive;
    public ZipArchiveWriter(string path, bool overwrite)
    {
        // If file exists and if we are overwriting, delete the file.
        if (overwrite && System.IO.File.Exists(path))
        {
            System.IO.File.Delete(path);
        }
        // If file does not exist, create it
        if (!System.IO.File.Exists(path))
        {
            // Entry names are written as UTF-8 so non-ASCII view names survive.
            _archive = ZipFile.Open(path, ZipArchiveMode.Create, new System.Text.UTF8Encoding());
        }
        else
        {
            //file exists open it
            _archive = ZipFile.Open(path, ZipArchiveMode.Update, new System.Text.UTF8Encoding());
        }
    }
    ///<summary>
    /// Dispose of resouces, finalize zip file.
    ///</summary>
    public void Close()
    {
        if(_archive != null)
        {
            _archive.Dispose();
        }
        //set to null
        _archive = null;
    }
    ///<summary>
    /// Adds a file to the ziparchive, as a new entry
    /// src - source file
    /// dest - destination name of file in zip archive
    ///</summary>
    public void AddFile(string src, string dest)
    {
        // Throws if Close has already been called, because the archive is then null.
        _archive.CreateEntryFromFile(src, dest, System.IO.Compression.CompressionLevel.Optimal);
    }
}
