/*
 * Writes files into a zip archive on disk with UTF-8 entry names. The constructor opens the
 * archive, AddFile adds entries, and Close disposes the archive.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

public sealed class ZipWriter
{
    private ZipArchive UnderlyingZip;

    public ZipWriter(string path, bool overwrite)
    {
        if (overwrite && File.Exists(path))
            File.Delete(path);

        // If the file was deleted for overwrite it is created anew; a kept existing file is opened
        // for update, so new entries are added to it.
        if (!File.Exists(path))
            UnderlyingZip = System.IO.Compression.ZipFile.Open(path, ZipArchiveMode.Create, new UTF8Encoding());
        else
            UnderlyingZip = System.IO.Compression.ZipFile.Open(path, ZipArchiveMode.Update, new UTF8Encoding());
    }

    public void Close()
    {
        if (UnderlyingZip != null)
            UnderlyingZip.Dispose();
        // Clearing the field lets Close be called twice without a second dispose.
        UnderlyingZip = null;
    }

    public void AddFile(String path_to_file, String path_in_zip)
    {
        UnderlyingZip
            .CreateEntryFromFile(path_to_file, path_in_zip, CompressionLevel.Optimal);
    }
}
