/// <summary>
/// Creates and manages a per-user folder under the roaming application-data directory.
/// GetAppDataFolder joins that root with two resolved name segments through JoinParts, creates the
/// folder when it is missing, and returns the path. DeleteFile removes a file only if it exists.
/// </summary>
internal sealed class AppDataPaths
{
    public static string JoinParts(string[] parts)
    {
        return string.Join(StringResolver.Resolve(539593455), parts);
    }

    public static void DeleteFile(string path)
    {
        System.IO.FileInfo fileInfo = Microsoft.VisualBasic.FileIO.FileSystem.GetFileInfo(path);
        if (fileInfo.Exists)
        {
            fileInfo.Delete();
        }
    }

    public static string GetAppDataFolder()
    {
        // SpecialFolderOption.Create makes the roaming root exist before the subfolder is checked.
        var folderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData, System.Environment.SpecialFolderOption.Create);
        var text = JoinParts([folderPath, StringResolver.Resolve(539601248), StringResolver.Resolve(539507867)]);
        if (!FolderExists(text))
        {
            CreateFolder(text);
        }
        return text;
    }

    private static bool FolderExists(string path)
    {
        return System.IO.Directory.Exists(path);
    }

    public static System.IO.DirectoryInfo CreateFolder(string path)
    {
        return System.IO.Directory.CreateDirectory(path);
    }
}
