/*
 * Base for XML nodes that point to a file on disk, adding the file's path and a salted MD5
 * checksum of its current contents to the element built by the base class.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

internal abstract class FileBackedItem : ElementNode
{
    public string FilePath;

    private static byte[] checksumSalt = Encoding.ASCII.GetBytes(StringResolver.Resolve(539561365));

    protected FileBackedItem(string filePath)
    {
        if (filePath == null)
        {
            throw new ArgumentNullException(StringResolver.Resolve(539561556));
        }
        // A null path has already thrown above; this rejects empty or whitespace-only paths.
        if (string.IsNullOrEmpty(filePath) || string.IsNullOrWhiteSpace(filePath))
        {
            throw new ArgumentException(StringResolver.Resolve(539561398));
        }
        FilePath = filePath;
    }

    public override XElement ToXml()
    {
        XElement element = base.ToXml();
        element.SetAttributeValue(StringResolver.Resolve(539622857), FilePath);
        // The file is read when ToXml runs, not at construction, so it must exist and be readable
        // then; File.OpenRead throws otherwise.
        element.SetAttributeValue(StringResolver.Resolve(539622718), ComputeChecksum(FilePath));
        return element;
    }

    private string ComputeChecksum(string path)
    {
        using (MD5 md5 = MD5.Create())
        using (FileStream stream = File.OpenRead(path))
        {
            byte[] buffer = new byte[4096];
            int read;
            while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                md5.TransformBlock(buffer, 0, read, null, 0);
            }
            // The static salt bytes are hashed after all the file bytes, as the final block, and
            // only then is the hash hex-encoded.
            md5.TransformFinalBlock(checksumSalt, 0, checksumSalt.Length);
            return HashHelper.ToHexString(md5.Hash);
        }
    }
}
