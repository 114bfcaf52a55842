using System;
using System.IO;
using System.IO.Compression;

internal static class StreamZipHelper
{
	/// <summary>
	/// Copies until Read returns 0; neither stream is closed or rewound.
	/// </summary>
	public static void CopyStream(Stream input_stream, Stream output_stream)
	{
		int num = 0;
		byte[] array = new byte[16384];
		int num2 = 0;
		while ((num2 = input_stream.Read(array, 0, 16384)) > 0)
		{
			output_stream.Write(array, 0, num2);
			num += num2;
			// Flushes about every 4,000,000 bytes, e.g. after 245 reads of 16,384 bytes.
			if (num > 4000000)
			{
				output_stream.Flush();
				num = 0;
			}
		}
	}

	internal static ZipArchive CreateZipArchive(string filepath)
	{
		return ZipFile.Open(filepath, ZipArchiveMode.Create);
	}

	/// <summary>
	/// The entry name is the path of relativeFilePath without its scheme or leading slash; a
	/// relative Uri gives its own text as the path.
	/// </summary>
	internal static void AddFileEntry(ZipArchive zipArchive, string fullFilePath, Uri relativeFilePath, CompressionLevel compressionLevel)
	{
		using (FileStream input_stream = new FileStream(fullFilePath, FileMode.Open, FileAccess.Read))
		{
			Stream output_stream = zipArchive.CreateEntry(Uri.UnescapeDataString((relativeFilePath.IsAbsoluteUri ? relativeFilePath.AbsolutePath : relativeFilePath.OriginalString).TrimStart('/')), compressionLevel).Open();
			try
			{
				CopyStream(input_stream, output_stream);
			}
			finally
			{
				// Disposing the entry stream writes the entry into the archive before the next one
				// is created.
				if (output_stream != null)
				{
					output_stream.Dispose();
				}
			}
		}
	}
}
