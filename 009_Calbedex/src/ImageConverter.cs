/*
 * Re-encodes image bytes in a memory stream as PNG, returning null when no known image format is
 * detected.
 */
using SixLabors.ImageSharp;
using System.IO;

internal static class ImageConverter
{
    internal static byte[] ToPngBytes(MemoryStream stream)
    {
        if (Image.DetectFormat(stream) != null)
        {
            using (Image image = Image.Load(stream))
            {
                MemoryStream output = new MemoryStream();
                image.SaveAsPng(output);
                return output.ToArray();
            }
        }
        return null;
    }
}
