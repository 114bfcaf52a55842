/*
 * Adds files to zip archives. CopyStream moves data in 16 KB chunks and flushes the output
 * periodically.
 */
using System;
using System.IO;
using System.IO.Compression;

internal static class ZipHelper
{
    public static void CopyStream(Stream input, Stream output)
    {
        int pending = 0;
        byte[] buffer = new byte[16384];
        int read = 0;
        while ((read = input.Read(buffer, 0, 16384)) > 0)
        {
            output.Write(buffer, 0, read);
            pending += read;
            // The output is flushed once more than 4,000,000 bytes have accumulated. With full
            // 16384-byte reads this is after the 245th chunk (4,014,080 bytes), since 244 chunks
            // give only 3,997,696.
            if (pending > 4000000)
            {
                output.Flush();
                pending = 0;
            }
        }
    }

    internal static ZipArchive CreateZipArchive(string path)
    {
        // In Create mode entries can only be added, not read back.
        return ZipFile.Open(path, ZipArchiveMode.Create);
    }

    internal static void AddFileEntry(ZipArchive archive, string filePath, Uri entryUri, CompressionLevel level)
    {
        using (FileStream source = new FileStream(filePath, FileMode.Open, FileAccess.Read))
        {
            // The entry name is the URI's path, without its scheme or leading slash; a relative URI is
            // its own path.
            using (Stream target = archive.CreateEntry(Uri.UnescapeDataString((entryUri.IsAbsoluteUri ? entryUri.AbsolutePath : entryUri.OriginalString).TrimStart('/')), level).Open())
            {
                // Escapes in the URI are undone, so %20 in the path becomes a space in the entry
                // name.
                CopyStream(source, target);
            }
        }
    }
}
