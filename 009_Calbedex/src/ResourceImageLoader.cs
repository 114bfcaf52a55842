/*
 * Finds embedded resources of an assembly by a substring of their names and decodes the matching
 * one into an image. LoadImageFrame goes through LoadResourceStream, chooses the PNG or GIF
 * decoder from the lower-cased ending of the requested name, and returns the first frame.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Media.Imaging;

//----------------------------------------------------------------------------------------------
// file:    EnumeratorUtlis.cs
// brief:   Loading of embedded resources as streams and images
//----------------------------------------------------------------------------------------------

//==============================================================================================
/// <summary>
/// class   ResourceImageLoader
/// brief   Class with helpful methods for embedded resources
/// </summary>
//==============================================================================================
public sealed class ResourceImageLoader
{
    //   Get a stream for the embedded resource
    //----------------------------------------------------------------------
    public static Stream LoadResourceStream(Assembly assembly, string name)
    {
        // Matching is by substring, so several resource names may match. The count check turns a
        // missing resource into an IOException instead of a failure inside First.
        if (assembly.GetManifestResourceNames().Where(e => e.Contains(name)).Count() < 1)
            throw new IOException(StringTable.kjf(1874186050) + name + StringTable.kjf(1874124105));

        // When more than one name contains the text, the first match in manifest order is used.
        string resourceName = assembly.GetManifestResourceNames().Where(e => e.Contains(name)).First();
        return assembly.GetManifestResourceStream(resourceName);
    }

    //   Return an image from the resource collection using the name as filter
    //----------------------------------------------------------------------
    public static ImageSource LoadImageFrame(Assembly assembly, string name)
    {
        try
        {
            Stream stream = LoadResourceStream(assembly, name);

            BitmapDecoder decoder;
            // The ending is tested on the requested name, not on the matched resource name. Any
            // other ending throws, and the catch below turns that into a null result.
            if (name . ToLower() . EndsWith(StringTable.kjf(1874085190)))
                decoder = new PngBitmapDecoder(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
            else if (name . ToLower() . EndsWith(StringTable.kjf(1874085243)))
                decoder = new GifBitmapDecoder(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
            else throw new ArgumentException(StringTable.kjf(1874085222));

            ImageSource icon = decoder.Frames[0];

            return icon;
        }
        catch (Exception) { }

        return null;
    }
}
