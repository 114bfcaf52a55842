/*
 * Loads an XmlDocument, an XElement or plain text from a path. When the extension matches a fixed
 * string, it reads from the first entry of that archive; otherwise it reads the file itself.
 */
using System.IO;
using System.IO.Compression;
using System.Xml;
using System.Xml.Linq;

internal sealed class ZipDocumentReader
{
    private static bool IsZipFile(string path)
    {
        // The extension is lowercased before the comparison, so letter case does not matter; a
        // path with no extension gives an empty string and is read directly.
        return Path.GetExtension(path).ToLower() == StringTable.Get(1874170353);
    }

    public static XmlDocument LoadXmlDocument(string path)
    {
        // With XmlResolver set to null, external resources that the document references are not
        // resolved.
        var document = new XmlDocument { XmlResolver = null };
        if (IsZipFile(path))
        {
            using (ZipArchive archive = ZipFile.Open(path, ZipArchiveMode.Read))
            using (Stream stream = archive.Entries[0].Open())
            {
                document.Load(stream);
                return document;
            }
        }

        document.Load(path);
        return document;
    }

    public static XElement LoadXElement(string path)
    {
        if (IsZipFile(path))
        {
            using (ZipArchive archive = ZipFile.Open(path, ZipArchiveMode.Read))
            using (Stream stream = archive.Entries[0].Open())
            {
                return XElement.Load(stream);
            }
        }

        return XElement.Load(path);
    }

    public static string ReadAllText(string path)
    {
        if (IsZipFile(path))
        {
            using (ZipArchive archive = ZipFile.Open(path, ZipArchiveMode.Read))
            using (Stream stream = archive.Entries[0].Open())
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        return File.ReadAllText(path);
    }
}
