/*
 * Re-encodes an image held in a stream as PNG bytes, and returns null when the stream's format is
 * not recognized.
 */
using SixLabors.ImageSharp;
using System.IO;

internal static class ImageConverter
{
	internal static byte[] ConvertToPng(MemoryStream stream)
	{
		byte[] result = null;
		// The image is decoded only after format detection succeeds.
		if (Image.DetectFormat(stream) != null)
		{
			using Image image = Image.Load(stream);
			MemoryStream memoryStream = new MemoryStream();
			image.SaveAsPng(memoryStream);
			result = memoryStream.ToArray();
		}

		return result;
	}
}
