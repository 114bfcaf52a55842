/*
 * Locates an embedded resource by partial name and decodes PNG or GIF images from it.
 * OpenEmbeddedResource throws IOException when no manifest name contains the given text.
 * LoadImageResource catches every exception, including that one and the unsupported-format error,
 * and returns null, so callers must check for null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Media.Imaging;

public sealed class EmbeddedResourceLoader
{
    public static Stream OpenEmbeddedResource(Assembly asm, string name)
    {
        // Matching is a substring test, so "icon.png" also matches "big_icon.png"; the first name
        // in manifest order wins.
        var matches = from n in asm.GetManifestResourceNames()
                      where n.Contains(name)
                      select n;

        // Materialises the query once, so Count and First do not each run the filter again.
        var names = matches as IList<string> ?? matches.ToList();
        if (names.Count() < 1)
        {
            throw new IOException
                ("Could not find ressource " + name + " - may have"
                 + " been skipped by visual studio.");
        }

        var manifestName = names.First();
        return asm.GetManifestResourceStream(manifestName);
    }

    public static ImageSource LoadImageResource(Assembly asm, string imgName)
    {
        try
        {
            var manifestStream = OpenEmbeddedResource(asm, imgName);

            //return the correct image type
            if (imgName.ToLower().EndsWith(".png"))
            {
                //read and decode
                var pngDecoder = new PngBitmapDecoder(
                    manifestStream,
                    BitmapCreateOptions.PreservePixelFormat,
                    BitmapCacheOption.Default);

                //return the first frame of the image
                return pngDecoder.Frames[0];
            }

            //return the correct image type
            if (imgName.ToLower().EndsWith(".gif"))
            {
                //read and decode
                var gifDecoder = new GifBitmapDecoder(
                    manifestStream,
                    BitmapCreateOptions.PreservePixelFormat,
                    BitmapCacheOption.Default);

                //return the first frame of the image
                return gifDecoder.Frames[0];
            }


            // Thrown only to reach the catch below, so an unsupported extension yields null.
            throw new ArgumentException("Invalid fileformat provided");

        }
        catch (Exception)
        {
        }

        return null;
    }
}
