/*
 * Reads a text file, strips two fixed substrings and wraps what is left in a fixed prefix and
 * suffix. A missing file gives an empty string.
 */
using System;
using System.IO;

internal static class FileTextLoader
{
	public static string LoadSanitizedFile(string path)
	{
		try
		{
			if (!File.Exists(path))
			{
				return string.Empty;
			}
			string text = File.ReadAllText(path);
			text = text.Replace(StringTable.Get(1874107130), string.Empty);
			text = text.Replace(StringTable.Get(1874107021), string.Empty);
			return StringTable.Get(1874107057) + text + StringTable.Get(1874107044);
		}
		catch (Exception ex)
		{
			// Any failure while reading is logged with the path and then falls through to the
			// empty result.
			FileLogger.Error(StringTable.Get(1874106966) + path + StringTable.Get(1874106994), ex);
		}
		return string.Empty;
	}
}
