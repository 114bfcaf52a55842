/*
 * Builds zip files. CreateZipArchive opens a new archive file, and AddFileToArchive streams a
 * local file into a new entry at the chosen compression level through CopyStream.
 */
using System.IO;
using System.IO.Compression;

internal sealed class ZipPackager
{
    /// <summary>
    /// Copies in 16,384-byte chunks until Read returns 0. The output is flushed each time more than
    /// 4,000,000 bytes have been written since the last flush, so with full chunks the first flush
    /// follows the 245th chunk (4,014,080 bytes).
    /// </summary>
    public static void CopyStream(Stream inputStream, Stream outputStream)
    {
        int num = 0;
        byte[] array = new byte[16384];
        int count = 0;
        while ((count = inputStream.Read(array, 0, 16384)) > 0)
        {
            outputStream.Write(array, 0, count);
            num += count;
            if (num > 4000000)
            {
                outputStream.Flush();
                num = 0;
            }
        }
    }

    internal static ZipArchive CreateZipArchive(string filename)
    {
        // Create mode makes a new file; ZipFile.Open in this mode fails if the file already
        // exists.
        return System.IO.Compression.ZipFile.Open(filename, System.IO.Compression.ZipArchiveMode.Create);
    }

    internal static void AddFileToArchive(ZipArchive za, string localFilename, System.Uri relativeUri, System.IO.Compression.CompressionLevel level)
    {
        // The source is opened read-only, and both streams are disposed when the copy ends, even
        // if it throws.
        using (FileStream fileStream = new FileStream(localFilename, System.IO.FileMode.Open, System.IO.FileAccess.Read))
        {
            // The entry name is the URI's path without its scheme or leading slash; a relative URI
            // is its own path.
            using (Stream stream = za.CreateEntry(System.Uri.UnescapeDataString((relativeUri.IsAbsoluteUri ? relativeUri.AbsolutePath : relativeUri.OriginalString).TrimStart('/')), level).Open())
            {
                CopyStream(fileStream, stream);
            }
        }
    }
}
