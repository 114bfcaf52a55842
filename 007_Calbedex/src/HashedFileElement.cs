/*
 * Adds a file path and a digest of the file's current content to the XML element that TreeNode
 * produces. The constructor rejects a null or blank path, but it does not check that the file
 * exists. ToXml reads the whole file on every call, so the file must be readable when the element
 * is serialized.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using System.Text;
using System.Xml.Linq;

/// <summary>
/// Represents a file expected to be found in the IFC zip directory
/// </summary>
internal abstract class HashedFileElement : TreeNode
{
    public string FilePath;
    protected HashedFileElement(string e)
    {
        // Validate arguments
        if (e == null) throw new ArgumentNullException(nameof(e), "Cannot create IfcFileOnDisk with null file path.");
        // IsNullOrWhiteSpace also covers the empty string, so paths such as "" or "   " are
        // rejected here.
        if (string.IsNullOrEmpty(e) || string.IsNullOrWhiteSpace(e)) throw new ArgumentException("Cannot create IfcFileOnDisk with empty file path.");
        FilePath = e;
    }
    private static byte[] DigestSalt = new ASCIIEncoding().GetBytes("md5");
    public override XElement ToXml()
    {
        XElement x = base.ToXml();
        x.SetAttributeValue("filePath", (object)FilePath);
        x.SetAttributeValue("digest", (object)ComputeDigest(FilePath));
        return x;
    }
    private string ComputeDigest(string e)
    {
        using (MD5 m = MD5.Create())
        using (FileStream deux = File.OpenRead(e))
        {
            byte[] buffer = new byte[4096];
            int read;
            // Reading in 4096-byte chunks keeps memory use flat for large files; a short final
            // read passes only the bytes actually read.
            while ((read = deux.Read(buffer, 0, buffer.Length)) > 0)
            {
                m.TransformBlock(buffer, 0, read, null, 0);
            }
            // The ASCII bytes in DigestSalt are hashed after the file content, so the result is
            // not the plain MD5 of the file. Any other digest meant to match this one must append
            // the same bytes.
            m.TransformFinalBlock(DigestSalt, 0, DigestSalt.Length);
            return HashUtilities.ToHexString(m.Hash);
        }
    }
}
