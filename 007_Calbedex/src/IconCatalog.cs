/*
 * Loads images from embedded resources and caches them for reuse. Each GetIconNN method returns
 * its static field if it is set; otherwise it calls LoadImage with a path from
 * ResourceStringLoader and stores the result. LoadImage picks a PNG, GIF or icon decoder from the
 * path's ending and returns the first decoded frame, or logs any failure and returns null.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;

[ComVisible(false)]
public static class IconCatalog
{
    /// <summary>
    /// There is one cache field per getter; null means the image is not loaded yet or its last load
    /// failed.
    /// </summary>
    private static ImageSource _icon01;
    private static ImageSource _icon02;
    private static ImageSource _icon03;
    private static ImageSource _icon04;
    private static ImageSource _icon05;
    private static ImageSource _icon06;
    private static ImageSource _icon07;
    private static ImageSource _icon08;
    private static ImageSource _icon09;
    private static ImageSource _icon10;
    private static ImageSource _icon11;
    private static ImageSource _icon12;
    private static ImageSource _icon13;
    private static ImageSource _icon14;
    private static ImageSource _icon15;
    private static ImageSource _icon16;
    private static ImageSource _icon17;
    private static ImageSource _icon18;
    private static ImageSource _icon19;

    /// <summary>
    /// A failed load stores null, so the ?? test fails again on the next call. A broken image is
    /// therefore retried and logged every time it is requested.
    /// </summary>
    public static ImageSource GetIcon02() => _icon02 ?? (_icon02 = LoadImage(ResourceStringLoader.LookupString(1372565809)));

    public static ImageSource GetIcon01() => _icon01 ?? (_icon01 = LoadImage(ResourceStringLoader.LookupString(1372565803)));

    public static ImageSource GetIcon04() => _icon04 ?? (_icon04 = LoadImage(ResourceStringLoader.LookupString(1372565789)));

    public static ImageSource GetIcon03() => _icon03 ?? (_icon03 = LoadImage(ResourceStringLoader.LookupString(1372565745)));

    public static ImageSource GetIcon06() => _icon06 ?? (_icon06 = LoadImage(ResourceStringLoader.LookupString(1372565733)));

    public static ImageSource GetIcon05() => _icon05 ?? (_icon05 = LoadImage(ResourceStringLoader.LookupString(1372565721)));

    public static ImageSource GetIcon09() => _icon09 ?? (_icon09 = LoadImage(ResourceStringLoader.LookupString(1372565709)));

    public static ImageSource GetIcon10() => _icon10 ?? (_icon10 = LoadImage(ResourceStringLoader.LookupString(1372565665)));

    public static ImageSource GetIcon07() => _icon07 ?? (_icon07 = LoadImage(ResourceStringLoader.LookupString(1372565653)));

    public static ImageSource GetIcon08() => _icon08 ?? (_icon08 = LoadImage(ResourceStringLoader.LookupString(1372565647)));

    public static ImageSource GetIcon18() => _icon18 ?? (_icon18 = LoadImage(ResourceStringLoader.LookupString(1372565601)));

    public static ImageSource GetIcon19() => _icon19 ?? (_icon19 = LoadImage(ResourceStringLoader.LookupString(1372565599)));

    public static ImageSource GetIcon16() => _icon16 ?? (_icon16 = LoadImage(ResourceStringLoader.LookupString(1372565557)));

    public static ImageSource GetIcon17() => _icon17 ?? (_icon17 = LoadImage(ResourceStringLoader.LookupString(1372565549)));

    public static ImageSource GetIcon12() => _icon12 ?? (_icon12 = LoadImage(ResourceStringLoader.LookupString(1372565509)));

    public static ImageSource GetIcon11() => _icon11 ?? (_icon11 = LoadImage(ResourceStringLoader.LookupString(1372566503)));

    public static ImageSource GetIcon13() => _icon13 ?? (_icon13 = LoadImage(ResourceStringLoader.LookupString(1372566465)));

    public static ImageSource GetIcon14() => _icon14 ?? (_icon14 = LoadImage(ResourceStringLoader.LookupString(1372566456)));

    public static ImageSource GetIcon15() => _icon15 ?? (_icon15 = LoadImage(ResourceStringLoader.LookupString(1372566420)));

    /// <summary>
    /// Callers get either a decoded image or null, never an exception, because every error inside
    /// the try block is caught and logged.
    /// </summary>
    public static ImageSource LoadImage(string path)
    {
        try
        {
            Stream stream = EmbeddedResourceLoader.OpenEmbeddedResource(path);
            BitmapDecoder decoder;
            // The path is lowercased before the ending test, so a path ending in upper case still
            // matches; the looked-up endings are compared as they are.
            if (path.ToLower().EndsWith(ResourceStringLoader.LookupString(1372566404)))
            {
                decoder = new PngBitmapDecoder(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
            }
            else if (path.ToLower().EndsWith(ResourceStringLoader.LookupString(1372566385)))
            {
                decoder = new GifBitmapDecoder(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
            }
            else if (path.ToLower().EndsWith(ResourceStringLoader.LookupString(1372566398)))
            {
                decoder = new IconBitmapDecoder(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
            }
            else
            {
                // An unrecognised ending throws here only to reach the catch below, which logs it
                // and falls through to return null.
                throw new ArgumentException(ResourceStringLoader.LookupString(1372566372));
            }
            // Only the first frame is returned, so for a file holding several images, such as an
            // icon with several sizes, the rest are ignored.
            return decoder.Frames[0];
        }
        catch (Exception ex)
        {
            // Errors from opening the resource stream or from decoding land here, as well as the
            // unknown-ending case.
            FileLogger.Error(ResourceStringLoader.LookupString(1372566362), ex);
        }
        return null;
    }
}
