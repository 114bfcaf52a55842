/*
 * Checks an export package with FluentValidation rules. The work folder must be set. When any item
 * has UseFileNameOnly, the package file name must also be set and that file must exist in the work
 * folder. Every item needs a file path, every item's file must exist in the work folder with a
 * size above zero, and no two items may share a path. The Check helpers do the file-system work,
 * the Validate wrappers adapt them to whole-package rules, and the Format methods build each
 * failure message from the document name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FluentValidation;

internal sealed class PackageFileValidator : ValidatorBase<ExportPackage>
{
    /// <summary>
    /// The rules in the order their messages stand below; the first failing rule ends the check.
    /// </summary>
    public PackageFileValidator()
    {
        // Stopping keeps later rules from running on bad input: a null work folder or item path
        // would reach Path.Combine in the size rule, which throws on null.
        ClassLevelCascadeMode = CascadeMode.Stop;
        RuleFor(package => package.WorkDirectory).NotEmpty().WithMessage(FormatMissingFolder);
        // Before the export only a package with an item written by its file name alone names its
        // package file (the sheet exporter sets it).
        When(package => AnyFlagged(package.Items), () =>
        {
            RuleFor(package => package.PackageFileName).NotEmpty().WithMessage(FormatMissingFile);
            RuleFor(package => package).Must(ValidatePackageFileExisted).WithMessage(FormatInvalidFolder);
        });
        // Each item is checked on its own, so a single item with a null or empty path fails the
        // package.
        RuleForEach(package => package.Items).Must(HasFileName).WithMessage(FormatBadProject);
        RuleFor(package => package).Must(ValidateTrackerExisted).WithMessage(FormatFullPath);
        RuleFor(package => package).Must(ValidateTrackerFileSize).WithMessage(FormatCombinedPath);
        RuleFor(package => package.Items).Must(CheckFileNameDuplicated).WithMessage(FormatMissingItem);
    }

    private bool CheckTrackerExisted(List<FileReference2> dataList, string outputFolder)
    {
        FileReference2 fileReportFile = default(FileReference2);
        bool result = true;
        // The loop keeps going after a miss so that every missing file is logged, not only the
        // first; an empty list yields true.
        foreach (var fileReportFile2 in dataList)
        {
            fileReportFile = fileReportFile2;
            if (CheckFileExist(outputFolder, fileReportFile.FilePath))
            {
                bool flag = true;
                result &= flag;
            }
            else
            {
                bool flag = false;
                result &= flag;
                FileLogger.Fatal(StringTable.kjf(1874074834) + fileReportFile.FilePath + StringTable.kjf(1874074853) + outputFolder, null);
            }
        }
        return result;
    }

    private bool CheckFileExist(string folder, string fileName)
    {
        // A missing folder counts as a missing file rather than reaching File.Exists.
        if (Directory.Exists(folder))
        {
            return File.Exists(Path.Combine(folder, fileName));
        }
        return false;
    }

    private bool CheckFileNameDuplicated(List<FileReference2> dataList)
    {
        var ret = true;
        var existList = new List<string>();
        // Paths are compared with ordinal, case-sensitive equality, so "a.txt" twice fails but
        // "a.txt" and "A.txt" pass; each item is checked against all earlier ones.
        foreach (var item in dataList.Select(c => c.FilePath))
        {
            ret &= !existList.Contains(item);
            existList.Add(item);
        }
        return ret;
    }

    private bool CheckTrackerFileSize(List<FileReference2> dataList, string outputFolder)
    {
        FileReference2 fileReportFile = default(FileReference2);
        bool result = true;
        foreach (var fileReportFile2 in dataList)
        {
            fileReportFile = fileReportFile2;
            // Reached only after the existence rule has passed, so every combined path names an
            // existing file; any item whose size is not above zero makes the whole result false.
            string aabsolute = Path.Combine(outputFolder, fileReportFile.FilePath);
            result &= AppUtilities.GetFileSize(aabsolute) > 0L;
        }
        return result;
    }

    private bool ValidateTrackerExisted(ExportPackage package)
    {
        return CheckTrackerExisted(package.Items, package.WorkDirectory);
    }

    private bool ValidateTrackerFileSize(ExportPackage package)
    {
        return CheckTrackerFileSize(package.Items, package.WorkDirectory);
    }

    private bool ValidatePackageFileExisted(ExportPackage package)
    {
        return CheckFileExist(package.WorkDirectory, package.PackageFileName);
    }

    private static string FormatMissingFolder(ExportPackage package)
    {
        // Every message starts with the same table string and the package's document name,
        // followed by a rule-specific text.
        return StringTable.kjf(1874067851) + package.DocumentName + StringTable.kjf(1874075360);
    }

    private static string FormatMissingFile(ExportPackage package)
    {
        return StringTable.kjf(1874067851) + package.DocumentName + StringTable.kjf(1874075265);
    }

    private static bool AnyFlagged(List<FileReference2> files)
    {
        // True when at least one item has UseFileNameOnly set; this alone switches on the two
        // package file rules.
        return files.Exists(IsFlagged);
    }

    private static bool IsFlagged(FileReference2 file)
    {
        return file.UseFileNameOnly;
    }

    private static string FormatInvalidFolder(ExportPackage package)
    {
        return StringTable.kjf(1874067851) + package.DocumentName + StringTable.kjf(1874075302);
    }

    private static bool HasFileName(FileReference2 file)
    {
        return !string.IsNullOrEmpty(file.FilePath);
    }

    private static string FormatBadProject(ExportPackage package)
    {
        return StringTable.kjf(1874067851) + package.DocumentName + StringTable.kjf(1874075252);
    }

    private static string FormatFullPath(ExportPackage package)
    {
        // Also appends the work folder so the message shows where the files were looked for.
        return StringTable.kjf(1874067851) + package.DocumentName + StringTable.kjf(1874075199) + package.WorkDirectory;
    }

    private static string FormatCombinedPath(ExportPackage package)
    {
        return StringTable.kjf(1874067851) + package.DocumentName + StringTable.kjf(1874075081) + package.WorkDirectory + StringTable.kjf(1874075031);
    }

    private static string FormatMissingItem(ExportPackage package)
    {
        return StringTable.kjf(1874067851) + package.DocumentName + StringTable.kjf(1874075069);
    }

    private static string FormatMissingSource(ExportPackage package)
    {
        return StringTable.kjf(1874067851) + package.DocumentName + StringTable.kjf(1874074953);
    }

    private static string FormatMissingTarget(ExportPackage package)
    {
        return StringTable.kjf(1874067851) + package.DocumentName + StringTable.kjf(1874074989);
    }
}
