/*
 * Base XML node for an element tied to a file on disk. The path is checked once at construction,
 * and every ToXml call reopens the file to write the path together with a freshly computed MD5 hex
 * digest.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

internal abstract class HashedFileElement : ElementNode
{
    public string filePath;

    private static byte[] hashSuffix = Encoding.ASCII.GetBytes(StringTable.Get(1874093592));

    protected HashedFileElement(string path)
    {
        if (path == null)
        {
            throw new ArgumentNullException(StringTable.Get(1874093731), StringTable.Get(1874093656));
        }

        // Null is rejected above with ArgumentNullException, and empty or whitespace-only paths
        // here with ArgumentException.
        if (string.IsNullOrEmpty(path) || string.IsNullOrWhiteSpace(path))
        {
            throw new ArgumentException(StringTable.Get(1874093689));
        }

        filePath = path;
    }

    public override XElement ToXml()
    {
        XElement element = base.ToXml();
        element.SetAttributeValue(StringTable.Get(1874089190), filePath);
        // The hash is recomputed on each serialization, so it reflects the file's contents at that
        // moment. A missing or unreadable file makes ToXml throw.
        element.SetAttributeValue(StringTable.Get(1874089115), ComputeFileHash(filePath));
        return element;
    }

    private string ComputeFileHash(string path)
    {
        using (MD5 md5 = MD5.Create())
        using (FileStream stream = File.OpenRead(path))
        {
            byte[] buffer = new byte[81920];
            int read;
            while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                md5.TransformBlock(buffer, 0, read, null, 0);
            }
            // The fixed suffix bytes are hashed after the file contents, so the digest is MD5 of
            // file plus suffix, not of the file alone.
            md5.TransformFinalBlock(hashSuffix, 0, hashSuffix.Length);
            return HashHelper.ToHexString(md5.Hash);
        }
    }
}
