/*
 * Checks a DataRecord's files on disk. The helpers confirm that the folder and each listed item
 * exist, that the item files are non-empty, that item paths are unique, and that the main file is
 * present. The record-level wrappers pass the record's item list and folder path to these helpers.
 * The static message builders each join a shared prefix, the record name and a suffix of their
 * own, some also adding the folder path.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed class PackageValidator : ValidatorBase<DataRecord>
{
    /// <summary>
    /// Uses &amp;= rather than returning early, so every missing file is logged before the result
    /// is returned. An empty list returns true.
    /// </summary>
    private bool AllFilesExist(List<PluginItem> items, string folder)
    {
        bool result = true;
        foreach (PluginItem item in items)
        {
            bool exists = FileExistsInFolder(folder, item.FilePath);
            if (!exists)
            {
                Logger.LogFatal(ResourceStringLoader.LookupString(1372580617) + item.FilePath + ResourceStringLoader.LookupString(1372580564) + folder, null);
            }
            result &= exists;
        }
        return result;
    }

    /// <summary>
    /// When the folder is missing, this returns false without checking the file. If fileName is an
    /// absolute path, Path.Combine returns it unchanged and the folder is ignored.
    /// </summary>
    private bool FileExistsInFolder(string folder, string fileName)
    {
        if (!Directory.Exists(folder))
        {
            return false;
        }
        return File.Exists(Path.Combine(folder, fileName));
    }

    /// <summary>
    /// List.Contains compares strings exactly and case-sensitively. For example, paths a, b, a
    /// return false at the third item. Every item is still visited, and an empty list returns true.
    /// </summary>
    private bool HasUniqueFilePaths(List<PluginItem> items)
    {
        bool result = true;
        List<string> seen = new List<string>();
        foreach (string path in items.Select(item => item.FilePath))
        {
            result &= !seen.Contains(path);
            seen.Add(path);
        }
        return result;
    }

    /// <summary>
    /// Each combined path must report a size greater than zero. An empty list returns true.
    /// </summary>
    private bool AllFilesNonEmpty(List<PluginItem> items, string folder)
    {
        bool result = true;
        foreach (PluginItem item in items)
        {
            string path = Path.Combine(folder, item.FilePath);
            result &= AppUtilities.GetFileSize(path) > 0L;
        }
        return result;
    }

    /// <summary>
    /// This wrapper and the next two pass the record's items, folder or main file name to the
    /// helpers above.
    /// </summary>
    private bool HaveAllFiles(DataRecord record)
    {
        return AllFilesExist(record.Items, record.FolderPath);
    }

    private bool HaveNonEmptyFiles(DataRecord record)
    {
        return AllFilesNonEmpty(record.Items, record.FolderPath);
    }

    private bool HasMainFile(DataRecord record)
    {
        return FileExistsInFolder(record.FolderPath, record.MainFileName);
    }

    internal static string ProjectMessage(DataRecord record)
    {
        return ResourceStringLoader.LookupString(1372583858) + record.Name + ResourceStringLoader.LookupString(1372580063);
    }

    internal static string ModelMessage(DataRecord record)
    {
        return ResourceStringLoader.LookupString(1372583858) + record.Name + ResourceStringLoader.LookupString(1372580024);
    }

    /// <summary>
    /// True if any item is embedded. An empty list returns false.
    /// </summary>
    internal static bool HasMatchingEntry(List<PluginItem> items)
    {
        return items.Exists(IsSelected);
    }

    internal static bool IsSelected(PluginItem item)
    {
        return item.IsEmbedded;
    }

    internal static string SheetMessage(DataRecord record)
    {
        return ResourceStringLoader.LookupString(1372583858) + record.Name + ResourceStringLoader.LookupString(1372579989);
    }

    /// <summary>
    /// Both a null and an empty FilePath count as having no name.
    /// </summary>
    internal static bool HasName(PluginItem item)
    {
        return !string.IsNullOrEmpty(item.FilePath);
    }

    internal static string RootMessage(DataRecord record)
    {
        return ResourceStringLoader.LookupString(1372583858) + record.Name + ResourceStringLoader.LookupString(1372579947);
    }

    /// <summary>
    /// Unlike the other messages, this one ends with the folder path.
    /// </summary>
    internal static string PathMessage(DataRecord record)
    {
        return ResourceStringLoader.LookupString(1372583858) + record.Name + ResourceStringLoader.LookupString(1372579902) + record.FolderPath;
    }

    /// <summary>
    /// Places the folder path between two looked-up pieces of text.
    /// </summary>
    internal static string DetailMessage(DataRecord record)
    {
        return string.Concat(
            ResourceStringLoader.LookupString(1372583858),
            record.Name,
            ResourceStringLoader.LookupString(1372580848),
            record.FolderPath,
            ResourceStringLoader.LookupString(1372580806));
    }

    internal static string ItemMessage(DataRecord record)
    {
        return ResourceStringLoader.LookupString(1372583858) + record.Name + ResourceStringLoader.LookupString(1372580796);
    }

    internal static string ReportMessage(DataRecord record)
    {
        return ResourceStringLoader.LookupString(1372583858) + record.Name + ResourceStringLoader.LookupString(1372580720);
    }

    internal static string SummaryMessage(DataRecord record)
    {
        return ResourceStringLoader.LookupString(1372583858) + record.Name + ResourceStringLoader.LookupString(1372580716);
    }
}
