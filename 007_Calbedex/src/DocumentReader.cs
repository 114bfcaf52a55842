/// <summary>
/// Loads a file as an XmlDocument, an XElement or raw text. When the file's extension matches a
/// looked-up value, it is opened as a zip archive and the first entry supplies the content;
/// otherwise the file is read directly. Each loader repeats the same test and branch.
/// </summary>
internal sealed class DocumentReader
{
	private static bool isZip(string filePath)
	{
		// ToLower makes the test case-insensitive, and the extension that GetExtension returns
		// includes its leading dot.
		return System.IO.Path.GetExtension(filePath).ToLower() == ResourceStringLoader.LookupString(1372481380);
	}

    public static System.Xml.XmlDocument LoadXmlDocument(string filePath)
    {
		System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
		if (isZip(filePath))
		{
			using (var zip = System.IO.Compression.ZipFile.Open(filePath, System.IO.Compression.ZipArchiveMode.Read))
			{
				// Only the first entry is read, so any later entries are ignored; an archive with
				// no entries makes this index throw.
				using (System.IO.Stream stream = zip.Entries[0].Open())
				{
					xmlDoc.Load(stream);
				}
			}
		}
		else
		{
			xmlDoc.Load(filePath);
		}

		return xmlDoc;
	}

    public static System.Xml.Linq.XElement LoadXElement(string filePath)
    {
		System.Xml.Linq.XElement root;
		if (isZip(filePath))
		{
			using (var zip = System.IO.Compression.ZipFile.Open(filePath, System.IO.Compression.ZipArchiveMode.Read))
			{
				using (System.IO.Stream stream = zip.Entries[0].Open())
				{
					root = System.Xml.Linq.XElement.Load(stream);
				}
			}
		}
		else
		{
			root = System.Xml.Linq.XElement.Load(filePath);
		}

		return root;
	}

    public static string ReadTextFile(string filePath)
	{
		string root;
		if (isZip(filePath))
		{
			using (var zip = System.IO.Compression.ZipFile.Open(filePath, System.IO.Compression.ZipArchiveMode.Read))
			{
				using (System.IO.Stream stream = zip.Entries[0].Open())
				using (System.IO.StreamReader sr = new System.IO.StreamReader(stream))
				{
					root = sr.ReadToEnd();
				}
			}
		}
		else
		{
			root = System.IO.File.ReadAllText(filePath);
		}

		return root;
	}
}
