/*
 * Re-encodes an image held in memory as PNG bytes with ImageSharp.
 */
using System.IO;
using SixLabors.ImageSharp;

internal static class ImageConverter
{
    internal static byte[] ToPngBytes(MemoryStream stream)
    {
        // A stream in a format that cannot be recognized returns null instead of throwing.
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
