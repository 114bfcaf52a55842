/*
 * Copies one stream into another in 16384-byte reads, flushing the output each time more than
 * 4,000,000 bytes have been written since the last flush.
 */
using System.IO;

internal sealed class StreamUtilities
{
    public static void CopyStream(Stream input, Stream output)
    {
        int bytesSinceFlush = 0;
        byte[] buffer = new byte[16384];
        int read = 0;
        while ((read = input.Read(buffer, 0, 16384)) > 0)
        {
            output.Write(buffer, 0, read);
            bytesSinceFlush += read;
            // With full reads, the first flush comes after 245 reads (4,014,080 bytes), since 244
            // reads give only 3,997,696.
            if (bytesSinceFlush > 4000000)
            {
                output.Flush();
                bytesSinceFlush = 0;
            }
        }
    }
}
