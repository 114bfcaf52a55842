/*
 * Shrinks images that meshes draw at too many pixels per inch, both in an exported folder and in
 * the meshes themselves. ReplaceDuplicateImages passes each Mesh2 that has a payload and vertices
 * to AddBoundaryImageByte, which measures the density with MeasurelineLengthMeter and files a job
 * under the payload's MD5 when it exceeds 1000. Every .jpg under the folder is then hashed into
 * DuplicateGroups. ReplaceImageFiles resizes each job to 600 pixels per inch, overwrites the first
 * matching file, copies it over identical files, and puts the new bytes into every mesh of that
 * key. ReencodeImage and IsUnsupportedFormat are separate helpers over a stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SkiaSharp;

internal sealed partial class ImageProcessor
{
    internal static byte[] ReencodeImage(MemoryStream fileByteArr)
    {
        // A null bitmap means the stream could not be decoded, and the method then returns null
        // instead of bytes.
        SKBitmap b = SKBitmap.Decode(fileByteArr);

        if (b != null)
        {
            using (var image = SKImage.FromBitmap(b))
            using (var data = image.Encode())
            {
                return data.ToArray();
            }
        }
        return null;
    }

    internal static bool IsUnsupportedFormat(MemoryStream fileByteArr)
    {
        var codec = SKCodec.Create(fileByteArr);
        // Reports true both when no codec can be created and when the data is any format other
        // than PNG or JPEG.
        return codec == null ||
               (codec.EncodedFormat != SKEncodedImageFormat.Png && codec.EncodedFormat != SKEncodedImageFormat.Jpeg);
    }

    //Replace the image files of the exported folder with resized images.
    public static bool ReplaceDuplicateImages(
        string fileLocation,
        List<ShapeBase> sharedUuidToList
    )
    {
        Dictionary<string, ScaledImageJob> imageUuidToBytes =
            new Dictionary<string, ScaledImageJob>();
        Dictionary<string, List<Mesh2>> boundaryPos =
            new Dictionary<string, List<Mesh2>>();
        Dictionary<string, DuplicateGroup> md5Lookup =
            new Dictionary<string, DuplicateGroup>();

        //find all boundaries paired image uuid to byte array
        List<string> formatFiltered = new List<string> { ".jpg" };
        // The as cast yields null for shapes that are not Mesh2, so the payload check also skips
        // them.
        foreach (ShapeBase sharedUuid in sharedUuidToList)
        {
            Mesh2 sharedUuidBoundree = sharedUuid as Mesh2;
            if (sharedUuidBoundree?.Payload == null)
                continue;
            // A null Vertices makes the comparison false, so such meshes are skipped like empty
            // ones.
            if (sharedUuidBoundree.Vertices?.Count > 0)
                AddBoundaryImageByte(sharedUuidBoundree, 1000d, imageUuidToBytes, boundaryPos);
        }

        //Scan through all files to find imagebytes
        if (imageUuidToBytes.Count > 0)
        {
            string[] imageFiles = Directory
                .GetFiles(
                    fileLocation,
                    "*",
                    SearchOption.AllDirectories
                )
                .Where(f => formatFiltered.IndexOf(Path.GetExtension(f)) >= 0)
                .ToArray();

            //Key md5 for image. And all indexes where match it can be, just to speed up the process
            for (int i = 0; i < imageFiles.Count(); i++)
            {
                string md5 = Hashing.ComputeMd5Base64(
                    File.ReadAllBytes(imageFiles[i])
                );
                if (md5Lookup.ContainsKey(md5))
                {
                    md5Lookup[md5].DuplicateIndices.Add(i);
                }
                else
                {
                    DuplicateGroup lookup = new DuplicateGroup(i);
                    md5Lookup.Add(md5, lookup);
                }
            }

            //find correct file and replace with new image.
            foreach (KeyValuePair<string, ScaledImageJob> imageUuidToByte in imageUuidToBytes)
            {
                // An ImageResizeException is thrown before anything is written, so swallowing it
                // leaves that key's files and meshes untouched while the other jobs continue.
                try
                {
                    ReplaceImageFiles(
                        imageUuidToByte,
                        600d,
                        md5Lookup,
                        imageFiles,
                        boundaryPos,
                        sharedUuidToList
                    );
                }
                catch (ImageResizeException) { }
            }

            // True whenever at least one job was found, even if no file matched or every resize
            // failed.
            return true;
        }

        return false;
    }

    //Saves the resized images
    private static void ReplaceImageFiles(
        KeyValuePair<string, ScaledImageJob> job,
        double targetSize,
        Dictionary<string, DuplicateGroup> md5Lookup,
        string[] imagefiles,
        Dictionary<string, List<Mesh2>> boundaryPos,
        List<ShapeBase> sharedUuidToList
    )
    {
        // For example, a 3000x4000 image measured at ratio 1250 scales by 600/1250 = 0.48, giving
        // 1440x1920.
        int width = (int)(job.Value.Width * (targetSize / job.Value.Ratio));
        int height = (int)(job.Value.Height * (targetSize / job.Value.Ratio));
        byte[] resizedImageBytes = ResizeImage(job.Value.Bytes, width, height, SKEncodedImageFormat.Png);
        // A result under 10 bytes counts as a failed encode, and nothing is written.
        if (resizedImageBytes.Length < 10)
            return;

        DuplicateGroup lookup;
        // The job key is the payload's MD5, so only an exported file byte-identical to the payload
        // is found. Without a match, neither files nor meshes change.
        if (md5Lookup.TryGetValue(job.Key, out lookup))
        {
            //Making new file
            using (
                FileStream fs = new FileStream(
                    imagefiles[lookup.Index],
                    FileMode.Create,
                    FileAccess.Write
                )
            )
            {
                fs.Write(resizedImageBytes, 0, resizedImageBytes.Length);
            }

            //Applying file to all same images
            foreach (int i in lookup.DuplicateIndices)
            {
                // Overwrite is true, so each duplicate is replaced with the freshly written file.
                File.Copy(imagefiles[lookup.Index], imagefiles[i], true);
            }

            //Replace the content in the shared list
            foreach (Mesh2 oldBoundree in boundaryPos[job.Key])
            {
                int index = sharedUuidToList.FindIndex(x => ReferenceEquals(oldBoundree, x));
                // The payload is set on the mesh object the list already holds, so the write-back
                // stores the same reference at its own index.
                oldBoundree.Payload = resizedImageBytes;
                sharedUuidToList[index] = oldBoundree;
            }
        }
    }

    /// <summary>
    /// Registers the mesh's image for a resize when it is drawn at more than maxRatio pixels per
    /// inch; the job is keyed by the image's MD5, as the exported image files are, and an image
    /// drawn several times keeps the job of its lowest ratio.
    /// </summary>
    private static void AddBoundaryImageByte(Mesh2 boundary, double maxRatio, Dictionary<string, ScaledImageJob> jobs, Dictionary<string, List<Mesh2>> boundaries)
    {
        SKBitmap bitmap = SKBitmap.Decode(boundary.Payload);
        if (bitmap == null)
            return;
        double ratio = MeasurelineLengthMeter(boundary, bitmap.Width, bitmap.Height);
        // Written as a negated greater-than, so a NaN ratio is skipped as well as any ratio at or
        // below maxRatio.
        if (!(ratio > maxRatio))
            return;
        string key = Hashing.ComputeMd5Base64(boundary.Payload);
        // Every mesh above the threshold is recorded under the key, whichever one's job is kept.
        if (!boundaries.TryGetValue(key, out List<Mesh2> list))
            boundaries[key] = list = new List<Mesh2>();
        list.Add(boundary);
        if (!jobs.TryGetValue(key, out ScaledImageJob job) || ratio < job.Ratio)
            jobs[key] = new ScaledImageJob(boundary.Payload, ratio, bitmap.Width, bitmap.Height, boundary);
    }

    // Use this to determine what resolution images are wanted.
    private static double MeasurelineLengthMeter(Mesh2 boundarySegment, int pixelWidth, int pixelHeight)
    {
        BoundingBox pointsBoundary = new BoundingBox();
        // The vertices' bounding box gives the drawn size, and its diagonal is compared with the
        // bitmap's pixel diagonal.
        pointsBoundary.Expand(boundarySegment.Vertices);

        double height = Math.Abs(
            pointsBoundary.Max.Y
            - pointsBoundary.Min.Y
        );
        double width = Math.Abs(
            pointsBoundary.Max.X
            - pointsBoundary.Min.X
        );
        double lineLength = Math.Sqrt(pixelHeight * pixelHeight + pixelWidth * pixelWidth);
        // Dividing metres by 0.0254 gives inches. For example, a 3000x4000 px image (diagonal
        // 5000) on a 0.06096x0.08128 m box (diagonal 0.1016 m = 4 in) gives 1250. A box of zero
        // extent gives positive infinity.
        double metersLength = Math.Sqrt(height * height + width * width) / 0.0254;

        return lineLength / metersLength;
    }

    public static byte[] ResizeImage(byte[] imageBytes, int width, int height, SKEncodedImageFormat format)
    {
        try
        {
            SKSizeI size = new SKSizeI(width, height);
            using (var decoded = SKBitmap.Decode(imageBytes))
            using (var resized = decoded.Resize(size, SKFilterQuality.High))
            using (var encoded = resized.Encode(format, 1))
            {
                return encoded.ToArray();
            }
        }
        catch
        {
            // Any failure, including a null from Decode or Resize, surfaces as
            // ImageResizeException, which ReplaceDuplicateImages catches per job.
            throw new ImageResizeException();
        }
    }

    /// <summary>
    /// One resize job: the original payload, its pixels-per-inch ratio and pixel size, and the mesh
    /// it was measured on.
    /// </summary>
    private sealed class ScaledImageJob
    {
        public byte[] Bytes;
        public double Ratio;
        public int Width;
        public int Height;
        public Mesh2 Source;

        public ScaledImageJob(byte[] bytes, double ratio, int width, int height, Mesh2 source)
        {
            Bytes = bytes;
            Ratio = ratio;
            Width = width;
            Height = height;
            Source = source;
        }
    }

    /// <summary>
    /// Exported files sharing one MD5: Index is the first one found, and DuplicateIndices are the
    /// later identical ones.
    /// </summary>
    private sealed class DuplicateGroup
    {
        public int Index;
        public List<int> DuplicateIndices = new List<int>();

        public DuplicateGroup(int index)
        {
            Index = index;
        }
    }
}
