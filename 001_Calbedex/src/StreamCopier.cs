/*
 * Copies streams in 16 KB chunks and builds zip packages from files. CreatePackage opens a new
 * package, replacing any existing file at that path. AddFile creates a part and streams a file's
 * bytes into it through CopyStream.
 */
using System;
using System.IO;
using System.IO.Packaging;

internal sealed class StreamCopier
{
    public static void CopyStream(Stream source, Stream destination)
    {
        int bytesSinceFlush = 0;
        byte[] buffer = new byte[16384];
        int count;
        while ((count = source.Read(buffer, 0, 16384)) > 0)
        {
            destination.Write(buffer, 0, count);
            bytesSinceFlush += count;
            // Flushes after more than 4,000,000 bytes have been written since the last flush. With
            // full 16,384-byte reads, that happens after 245 chunks (4,014,080 bytes). Any
            // remainder after the last flush is left to the caller.
            if (bytesSinceFlush > 4000000)
            {
                destination.Flush();
                bytesSinceFlush = 0;
            }
        }
    }

    internal static ZipPackage CreatePackage(string path)
    {
        return (ZipPackage)Package.Open(path, FileMode.Create);
    }

    internal static void AddFile(ZipPackage package, string filePath, Uri partUri, string contentType, CompressionOption compressionOption)
    {
        PackagePart packagePart = null;
        FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
        packagePart = package.CreatePart(partUri, contentType, compressionOption);
        CopyStream(fileStream, packagePart.GetStream());
        fileStream.Close();
    }
}
