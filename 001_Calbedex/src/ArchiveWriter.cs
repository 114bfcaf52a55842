/*
 * Wraps a zip archive opened in the constructor. A new file is created, and an existing one is
 * opened for update unless overrideExistingFile deletes it first. AddFile copies a file in as an
 * entry, and Close disposes the archive and clears the field, which ends use of this writer.
 */
using System.IO.Compression;
using System.Text;

public sealed class ArchiveWriter
{
    private ZipArchive m_archive;

    public ArchiveWriter(string fileName, bool overrideExistingFile)
    {
        if (overrideExistingFile && System.IO.File.Exists(fileName))
        {
            System.IO.File.Delete(fileName);
        }

        if (!System.IO.File.Exists(fileName))
        {
            m_archive = ZipFile.Open(fileName, ZipArchiveMode.Create, new UTF8Encoding());
        }
        else
        {
            m_archive = ZipFile.Open(fileName, ZipArchiveMode.Update, new UTF8Encoding());
        }
    }

    public void Close()
    {
        if (m_archive != null)
        {
            m_archive.Dispose();
        }
        m_archive = null;
    }

    public void AddFile(string path, string entryName)
    {
        ZipFileExtensions.CreateEntryFromFile(m_archive, path, entryName, CompressionLevel.Optimal);
    }
}
