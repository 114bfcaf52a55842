/*
 * File-system helpers: one joins path parts with a separator taken from the string table, one
 * deletes a file if it exists, and one resolves a two-level folder under the user's application
 * data, creating it when needed.
 */
using System;
using System.IO;

internal sealed class StorageHelper
{
    public static string JoinPath(string[] parts)
    {
        // The parts are joined exactly as given, and separators already inside them are not
        // normalised.
        return string.Join(StringTable.Get(-1170372559), parts);
    }

    public static void DeleteFileIfExists(string path)
    {
        FileInfo file = Microsoft.VisualBasic.FileIO.FileSystem.GetFileInfo(path);
        if (file.Exists)
        {
            file.Delete();
        }
    }

    public static string GetAppDataFolder()
    {
        // SpecialFolderOption.Create makes sure the base application-data folder exists before the
        // subfolders are joined onto it.
        string appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create);
        string folder = JoinPath(new string[] { appData, StringTable.Get(-1170363561), StringTable.Get(-1170459579) });
        if (!DirectoryExists(folder))
        {
            CreateDirectory(folder);
        }
        return folder;
    }

    private static bool DirectoryExists(string path)
    {
        return Directory.Exists(path);
    }

    public static DirectoryInfo CreateDirectory(string path)
    {
        return Directory.CreateDirectory(path);
    }
}
