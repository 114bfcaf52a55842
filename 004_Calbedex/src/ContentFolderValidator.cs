/*
 * Checks a content folder: each listed export file must exist under the folder path, have positive
 * size and appear once, and the main file must exist. FilesExist, FilesNotEmpty and MainFileExists
 * pass the folder's Files and FolderPath to shared helpers. An empty file list passes every list
 * check.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Runtime.CompilerServices;

internal sealed class ContentFolderValidator : ItemSetBase<ContentFolder>
{
    private bool AllFilesExist(List<ExportFileItem> files, string folder)
    {
        ExportFileItem file = null;
        bool flag = true;
        foreach (ExportFileItem item in files)
        {
            file = item;
            bool exists = FileExistsInFolder(folder, file.FilePath);
            // Results are combined with &= rather than returning early, so every missing file gets
            // its own fatal log entry.
            flag &= exists;
            if (!exists)
            {
                DiagnosticLogger.LogFatal(StringTable.Get(-1170384350) + file.FilePath + StringTable.Get(-1170384363) + folder, null);
            }
        }
        return flag;
    }

    private bool FileExistsInFolder(string folder, string fileName)
    {
        // A missing folder gives false at once.
        if (Directory.Exists(folder))
        {
            return File.Exists(Path.Combine(folder, fileName));
        }
        return false;
    }

    private bool HasUniqueFilePaths(List<ExportFileItem> files)
    {
        bool unique = true;
        List<string> list = new List<string>();
        foreach (string item in (from file in files
                                 select file.FilePath).ToList().Cast<string>().ToList())
        {
            // Matching is exact, case-sensitive string equality: for a.txt, b.txt, a.txt, the
            // third item sets unique to false.
            unique &= !list.Contains(item);
            list.Add(item);
        }
        return unique;
    }

    private bool AllFilesNonEmpty(List<ExportFileItem> files, string folder)
    {
        ExportFileItem file = null;
        bool flag = true;
        foreach (ExportFileItem item in files)
        {
            file = item;
            string path = Path.Combine(folder, file.FilePath);
            // A zero-byte file makes the whole result false.
            flag &= AppPaths.GetFileSize(path) > 0;
        }
        return flag;
    }

    private bool FilesExist(ContentFolder folder)
    {
        return AllFilesExist(folder.Files, folder.FolderPath);
    }

    private bool FilesNotEmpty(ContentFolder folder)
    {
        return AllFilesNonEmpty(folder.Files, folder.FolderPath);
    }

    private bool MainFileExists(ContentFolder folder)
    {
        return FileExistsInFolder(folder.FolderPath, folder.MainFileName);
    }
}
