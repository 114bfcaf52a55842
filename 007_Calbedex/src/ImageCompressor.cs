/*
 * Shrinks the raster images held by path-shape elements and the matching image files under a
 * folder. CompressDocumentImages gathers candidates from shapes that have a payload and points. It
 * then hashes every matching file so that files with identical bytes form one group. For each
 * candidate, Setup resizes it to a 600-dpi target, overwrites the first file of the group whose
 * hash equals the candidate's key, copies that file over the duplicates and puts the new bytes
 * into each shape that uses the image.
 */
using SkiaSharp;
using System.IO;
using System.Linq;

using System.Collections.Generic;

internal sealed partial class ImageCompressor
{
    internal static byte[] ReencodeAsImage(MemoryStream readStream)
    {
        // Returns null when Skia cannot decode the stream; otherwise the bitmap is re-encoded with
        // Skia's default encoder and its bytes are returned.
        var originalBitmap = SKBitmap.Decode(readStream);
        if (originalBitmap == null)
        {
            return null;
        }

        using (var originalImage = SKImage.FromBitmap(originalBitmap))
        using (var optimizedData = originalImage.Encode())
        {
            return optimizedData.ToArray();
        }
    }

    internal static bool IsUnsupportedFormat(MemoryStream readStream)
    {
        var codec = SKCodec.Create(readStream);
        // True when no codec can be created for the stream or its format is neither PNG nor JPEG.
        return codec == null || (codec.EncodedFormat != SKEncodedImageFormat.Png
            && codec.EncodedFormat != SKEncodedImageFormat.Jpeg);
    }

    public static bool CompressDocumentImages(string path, List<ElementBase> docs)
    {
        //------------------------------------------------------------------------------------
        // Optimize dropped images
        //------------------------------------------------------------------------------------

        Dictionary<string, ImageCandidate> images = new Dictionary<string, ImageCandidate>();
        Dictionary<string, List<PathShape>> usedImages = new Dictionary<string, List<PathShape>>();
        Dictionary<string, DuplicateGroup> possibleIndex = new Dictionary<string, DuplicateGroup>();

        // A file passes only when its extension, leading dot included, exactly matches this single
        // looked-up value; the comparison is case-sensitive.
        List<string> filterExtensions = new List<string> { ResourceStringLoader.LookupString(1372566404) };

        foreach (var doc in docs)
        {
            if (doc is PathShape grab)
            {
                // Shapes with no payload or no points are never considered.
                if (grab.Payload != null && grab.Points?.Count > 0)
                {
                    AddIfOptimizable(grab, 1000, images, usedImages);
                }
            }
        }

        if (images.Count > 0)
        {
            //get image files
            string[] imgFiles = System.IO.Directory.GetFiles(path, ResourceStringLoader.LookupString(1372534680), SearchOption.AllDirectories).Where(f => filterExtensions.IndexOf(Path.GetExtension(f)) >= 0).ToArray();

            // Files with identical contents share a hash: for files a, b, a the group for a gets
            // FirstIndex 0 and DuplicateIndices [2].
            for (int i = 0; i < imgFiles.Count(); i++)
            {
                string possibleHash = TokenHashing.ComputeHash(File.ReadAllBytes(imgFiles[i]));
                if (possibleIndex.ContainsKey(possibleHash))
                {
                    possibleIndex[possibleHash].DuplicateIndices.Add(i);
                }
                else
                {
                    DuplicateGroup match = new DuplicateGroup(i);
                    possibleIndex.Add(possibleHash, match);
                }
            }

            foreach (var picInfo in images)
            {
                // An ImageException from resizing skips only that candidate; other exceptions
                // propagate.
                try
                {
                    Setup(picInfo, 600, possibleIndex, imgFiles, usedImages, docs);
                }
                catch (ImageException)
                {
                    continue;
                }
            }

            // True means candidates were found, even if no file or shape was rewritten.
            return true;
        }
        return false;
    }

    private static void Setup(KeyValuePair<string, ImageCandidate> picInfo, double dpi, Dictionary<string, DuplicateGroup> possibleIndex, string[] imgFiles, Dictionary<string, List<PathShape>> usedImages, List<ElementBase> docs)
    {
        // The target size in pixels is the stored size times dpi over scale: width 300 at scale
        // 150 and dpi 600 gives 1200. The cast truncates toward zero.
        var width = (int)((double)picInfo.Value.Width * (dpi / picInfo.Value.Scale));
        var height = (int)((double)picInfo.Value.Height * (dpi / picInfo.Value.Scale));
        var sizeOptimized = ResizeImage(picInfo.Value.Bytes, width, height, SKEncodedImageFormat.Png);
        // A result shorter than 10 bytes is discarded and nothing is written.
        if (sizeOptimized.Length < 10)
        {
            return;
        }

        // Files are written only when the candidate's key equals some file's hash; otherwise the
        // candidate is dropped.
        if (possibleIndex.TryGetValue(picInfo.Key, out var match))
        {
            var filepath = imgFiles[match.FirstIndex];
            // FileMode.Create truncates the first file before the new bytes go in; each duplicate
            // is then overwritten with a copy of it.
            using (FileStream sw = new FileStream(filepath, FileMode.Create, FileAccess.Write))
            {
                sw.Write(sizeOptimized, 0, sizeOptimized.Length);
            }

            foreach (var idx in match.DuplicateIndices)
            {
                System.IO.File.Copy(filepath, imgFiles[idx], true);
            }

            foreach (var grab in usedImages[picInfo.Key])
            {
                // Shapes are found by reference identity, and each updated shape is stored back at
                // its own index.
                var index = docs.FindIndex(doc => (object)doc == grab);
                grab.Payload = sizeOptimized;
                docs[index] = grab;
            }
        }
    }

    private static double GetDistance(PathShape grab, int width, int height)
    {
        BoundingBox2 computer = new BoundingBox2();
        computer.AddPoints(grab.Points);

        double deltaY = System.Math.Abs(computer.Max.Y - computer.Min.Y);
        double deltaX = System.Math.Abs(computer.Max.X - computer.Min.X);

        // The image diagonal in pixels is divided by the bounding-box diagonal divided by 0.0254,
        // giving pixels per converted unit.
        double deltaPX = System.Math.Sqrt(width * width + height * height);
        double deltaMM = System.Math.Sqrt((deltaY * deltaY) + (deltaX * deltaX)) / 0.0254;

        var res = deltaPX / deltaMM;
        return res;
    }

    public static byte[] ResizeImage(byte[] data, int width, int height, SKEncodedImageFormat format)
    {
        byte[] encoded = null;

        try
        {
            // Any failure in decoding, resizing or encoding, including a null result, is rethrown
            // as ImageException and the original exception is not kept.
            SKSizeI size = new SKSizeI(width, height);
            using (var d = SKBitmap.Decode(data))
            using (var resized = d.Resize(size, SKFilterQuality.High))
            using (var encodedData = resized.Encode(format, 1))
            {
                var final = encodedData.ToArray();
                encoded = final;
            }
        }
        catch
        {
            throw new ImageException();
        }

        return encoded;
    }

    /// <summary>
    /// Holds one image's bytes, plus the scale and size that Setup uses to compute its target
    /// pixels.
    /// </summary>
    private sealed class ImageCandidate
    {
        public byte[] Bytes;
        public double Scale;
        public int Width;
        public int Height;
        public PathShape SourceDocument;

        public ImageCandidate(byte[] bytes, double scale, int width, int height, PathShape sourceDocument)
        {
            Bytes = bytes;
            Scale = scale;
            Width = width;
            Height = height;
            SourceDocument = sourceDocument;
        }
    }

    /// <summary>
    /// Indices into the file list for one content hash: the first file found and every later file
    /// with the same bytes.
    /// </summary>
    private sealed class DuplicateGroup
    {
        public int FirstIndex;
        public List<int> DuplicateIndices = new List<int>();

        public DuplicateGroup(int firstIndex)
        {
            FirstIndex = firstIndex;
        }
    }
}
