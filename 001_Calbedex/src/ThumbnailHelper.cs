/*
 * Shrinks images held by outline elements and rewrites the matching image files on disk with
 * SkiaSharp. CompressDocumentImages gathers image data from the outlines, then hashes every
 * matching file under the folder and groups files with identical content. WriteResizedImage then
 * scales each gathered image toward 600 DPI, writes it to one file per group, copies it over that
 * group's duplicates and stores it back on the outlines. An image is matched to a file group by
 * its key, and file keys are the MD5 Base64 of the file content.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SkiaSharp;

internal sealed partial class ThumbnailHelper
{
    internal static byte[] ReencodeImage(MemoryStream stream)
    {
        SKBitmap bitmap = SKBitmap.Decode(stream);
        // Returns null when the stream cannot be decoded; otherwise the bitmap is re-encoded
        // through SKImage with its default encoding.
        if (bitmap != null)
        {
            using (SKImage image = SKImage.FromBitmap(bitmap))
            {
                using (SKData data = image.Encode())
                {
                    return data.ToArray();
                }
            }
        }
        return null;
    }

    internal static bool IsUnsupportedImage(MemoryStream stream)
    {
        SKCodec codec = SKCodec.Create(stream);
        // True when Skia cannot create a codec for the data, or when the data is neither PNG nor
        // JPEG.
        return codec == null || (codec.EncodedFormat != SKEncodedImageFormat.Png && codec.EncodedFormat != SKEncodedImageFormat.Jpeg);
    }

    public static bool CompressDocumentImages(string folder, List<LayoutElement> elements)
    {
        List<string> extensions;
        Dictionary<string, ImageInfo> images = new Dictionary<string, ImageInfo>();
        Dictionary<string, List<Outline2>> outlinesByHash = new Dictionary<string, List<Outline2>>();
        Dictionary<string, ImageGroup> groups = new Dictionary<string, ImageGroup>();
        extensions = new List<string>
        {
            StringResolver.Resolve(539617198)
        };
        foreach (LayoutElement element in elements)
        {
            Outline2 outline = element as Outline2;
            // Only outlines with a payload and at least one point contribute an image.
            if (((outline != null) ? outline.Payload : null) != null)
            {
                if (outline.Points?.Count > 0)
                {
                    ThumbnailHelper.AddBoundaryImageByte(outline, 1000.0, images, outlinesByHash);
                }
            }
        }
        if (images.Count > 0)
        {
            // Path.GetExtension includes the dot, and IndexOf compares exactly, so a file is kept
            // only when its extension matches the resolved entry character for character.
            string[] files = Directory.GetFiles(folder, StringResolver.Resolve(539597812), SearchOption.AllDirectories)
                .Where(file => extensions.IndexOf(Path.GetExtension(file)) >= 0)
                .ToArray();
            for (int i = 0; i < files.Length; i++)
            {
                string hash = HashUtil.GetMd5Base64(File.ReadAllBytes(files[i]));
                // The first file with a given content hash becomes the group's representative;
                // later identical files are recorded as duplicate indexes into files.
                if (groups.ContainsKey(hash))
                {
                    groups[hash].Duplicates.Add(i);
                }
                else
                {
                    ImageGroup group = new ImageGroup(i);
                    groups.Add(hash, group);
                }
            }
            foreach (KeyValuePair<string, ImageInfo> image in images)
            {
                // A failed resize throws ThumbnailException, which skips only that image; the
                // method still returns true once any image was gathered.
                try
                {
                    ThumbnailHelper.WriteResizedImage(image, 600.0, groups, files, outlinesByHash, elements);
                }
                catch (ThumbnailException)
                {
                }
            }
            return true;
        }
        return false;
    }

    private static void WriteResizedImage(KeyValuePair<string, ImageInfo> image, double targetDpi, Dictionary<string, ImageGroup> groups, string[] files, Dictionary<string, List<Outline2>> outlinesByHash, List<LayoutElement> elements)
    {
        // The scale factor is targetDpi / dpi, and the result is truncated: a 3000 x 2000 image at
        // 1200 DPI with a target of 600 becomes 1500 x 1000; a factor above 1 enlarges the image.
        int width = (int)(image.Value.PixelWidth * (targetDpi / image.Value.Dpi));
        int height = (int)(image.Value.PixelHeight * (targetDpi / image.Value.Dpi));
        byte[] resized = ThumbnailHelper.ResizeImage(image.Value.Data, width, height, SKEncodedImageFormat.Png);
        // Results under 10 bytes are treated as unusable, and nothing is written for them.
        if (resized.Length < 10)
        {
            return;
        }
        ImageGroup group;
        if (groups.TryGetValue(image.Key, out group))
        {
            // FileMode.Create truncates the file, so the representative's old content is replaced;
            // the duplicates are then overwritten with copies of it.
            using (FileStream fileStream = new FileStream(files[group.Representative], FileMode.Create, FileAccess.Write))
            {
                fileStream.Write(resized, 0, resized.Length);
            }
            foreach (int duplicate in group.Duplicates)
            {
                File.Copy(files[group.Representative], files[duplicate], true);
            }
            foreach (Outline2 outline in outlinesByHash[image.Key])
            {
                // The outline is found by reference and receives the resized bytes as its payload.
                int index = elements.FindIndex(element => (object)element == outline);
                outline.Payload = resized;
                elements[index] = outline;
            }
        }
    }

    private static double ComputeDpi(Outline2 outline, int width, int height)
    {
        Bounds bounds = new Bounds();
        bounds.Expand(outline.Points);
        double sizeY = Math.Abs(bounds.Max.Y - bounds.Min.Y);
        double sizeX = Math.Abs(bounds.Max.X - bounds.Min.X);
        // DPI is the pixel diagonal over the physical diagonal in inches, with coordinates taken
        // as meters (0.0254 m per inch): 3000 x 4000 px over 0.3 x 0.4 gives 5000 / 19.685, about
        // 254 DPI.
        double pixelDiagonal = Math.Sqrt((double)(height * height + width * width));
        double inchDiagonal = Math.Sqrt(sizeY * sizeY + sizeX * sizeX) / 0.0254;
        return pixelDiagonal / inchDiagonal;
    }

    public static byte[] ResizeImage(byte[] data, int width, int height, SKEncodedImageFormat format)
    {
        byte[] result;
        try
        {
            SKSizeI dimensions = new SKSizeI(width, height);
            using (var decoded = SKBitmap.Decode(data))
            using (var scaled = decoded.Resize(dimensions, SKFilterQuality.High))
            using (var encoded = scaled.Encode(format, 1))
            {
                byte[] resized = encoded.ToArray();
                result = resized;
            }
        }
        catch
        {
            throw new ThumbnailException();
        }
        return result;
    }

    private sealed class ImageGroup
    {
        public ImageGroup(int representative)
        {
            this.Representative = representative;
        }

        /// <summary>
        /// Index into files of the file that gets written; Duplicates holds the indexes of files
        /// with the same content.
        /// </summary>
        public int Representative;

        public List<int> Duplicates = new List<int>();
    }

    private sealed class ImageInfo
    {
        public ImageInfo(byte[] data, double dpi, int pixelWidth, int pixelHeight, Outline2 owner)
        {
            this.Data = data;
            this.Dpi = dpi;
            this.PixelWidth = pixelWidth;
            this.PixelHeight = pixelHeight;
            this.Owner = owner;
        }

        public byte[] Data;

        public double Dpi;

        public int PixelWidth;

        public int PixelHeight;

        public Outline2 Owner;
    }
}
