/*
 * Finds an image embedded as a manifest resource in a given assembly and decodes it for WPF.
 * FindResourceStream picks a resource name containing the filename. LoadEmbeddedImage passes that
 * stream to a PNG or GIF decoder chosen by the extension and returns the first frame, or null if
 * anything fails.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Media.Imaging;

/// <summary>
/// Reads the resources defined in the project and retrieves them for loading as icons
/// </summary>
public sealed class EmbeddedResourceLoader
{
    public static Stream FindResourceStream(Assembly asm, string filename)
    {
        // Matching is a substring test, so "a.png" also matches "data.png"; when several names
        // match, the first one listed wins.
        var matchingResName = asm.GetManifestResourceNames().Where(item => item.Contains(filename));
        if (matchingResName.Count() < 1)
            throw new IOException(@"Unable to find the icon in the assembly resources. Looking for " + filename);
        var pathSt = matchingResName.First();

        return asm.GetManifestResourceStream(pathSt);
    }

	public static ImageSource LoadEmbeddedImage(Assembly asm, string filename)
	{
		try
		{
			Stream imgStream = FindResourceStream(asm, filename);
			// Lower-casing first lets ".PNG" and ".Png" pick the same decoder.
			if (filename.ToLower().EndsWith(@".png"))
			{
				PngBitmapDecoder decoder = new PngBitmapDecoder(imgStream, BitmapCreateOptions.PreservePixelFormat,
					BitmapCacheOption.Default);
				return decoder.Frames[0];
			}
			else if (filename.ToLower().EndsWith(@".gif"))
			{
				GifBitmapDecoder decoder = new GifBitmapDecoder(imgStream, BitmapCreateOptions.PreservePixelFormat,
					BitmapCacheOption.Default);
				return decoder.Frames[0];
			}
			else
			{
				throw new ArgumentException(@"The specified icon does not have a supported image file type");
			}
		}
		catch (Exception)
		{
		}

		// Reached when any step throws, including a missing resource or an unsupported extension.
		return null;
	}
}
