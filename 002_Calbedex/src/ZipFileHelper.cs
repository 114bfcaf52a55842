using System;
using System.IO;
using System.IO.Compression;

sealed class ZipFileHelper {
    public static void
        CopyStream(Stream source, Stream destination)
        {
            // Counts bytes since the last flush, not the total copied.
            int copied = 0;
            byte[] buffer = new byte[16384];
            int read;
            while ((read = source.Read(buffer, 0, 16384)) > 0)
            {
                destination.Write(buffer, 0, read);
                copied += read;
                // Flushes the destination after roughly every 4 MB, then resets the count.
                if (copied > 4000000)
                {
                    destination.Flush();
                    copied = 0;
                }
            }
        }

    #region Zip archive

    internal static ZipArchive
        OpenZipArchive(string zipPath)
        {
            // Create mode fails if the file already exists, and the archive only takes new
            // entries, which cannot be read back.
            return
                ZipFile.Open(zipPath, ZipArchiveMode.Create);
        }

    internal static void
        WriteEntryFromFile(ZipArchive zipArchive, string sourceFile, Uri entryUri,
                CompressionLevel compressionLevel)
        {
            using var fs = new FileStream(sourceFile, FileMode.Open, FileAccess.Read);
            // The entry is named from the URI's path, without its scheme or leading slash (a relative
            // URI is its own path). Closing the entry stream before the archive is disposed completes
            // the entry.
            using var dest = zipArchive
                    .CreateEntry(Uri.UnescapeDataString((entryUri.IsAbsoluteUri ? entryUri.AbsolutePath : entryUri.OriginalString).TrimStart('/')), compressionLevel)
                    .Open();

            CopyStream(fs, dest);
        }

    #endregion
}
