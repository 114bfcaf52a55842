/*
 * Joins path parts with a fixed separator string, deletes a file only when it exists, and returns
 * a per-user application-data folder under two fixed names, creating that folder when it is
 * missing.
 */
using System;
using System.IO;

internal sealed class FileHelper
{
	public static string JoinPath(string[] parts)
	{
		return string.Join(StringTable.kjf(1874120385), parts);
	}

	public static void DeleteFile(string path)
	{
		FileInfo file = Microsoft.VisualBasic.FileIO.FileSystem.GetFileInfo(path);
		if (file.Exists)
		{
			file.Delete();
		}
	}

	public static string GetAppDataFolder()
	{
		string appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create);
		string folder = JoinPath(new string[] { appData, StringTable.kjf(1874128295), StringTable.kjf(1874162357) });
		// Directory.CreateDirectory also creates any missing parent folders and succeeds on a
		// folder that already exists.
		if (!FolderExists(folder))
		{
			EnsureFolder(folder);
		}
		return folder;
	}

	private static bool FolderExists(string path)
	{
		return Directory.Exists(path);
	}

	public static DirectoryInfo EnsureFolder(string path)
	{
		return Directory.CreateDirectory(path);
	}
}
