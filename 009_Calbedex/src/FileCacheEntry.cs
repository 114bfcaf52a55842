/*
 * Turns an exported package into a cached upload descriptor. The constructor reads the package
 * file into memory, deletes it, and copies package metadata into the descriptor. It also keeps the
 * work-directory file path and whether the package needs splitting, which is true when any item
 * uses only its file name or the legacy layout is on.
 */
using System;
using System.IO;
using System.Linq;

internal sealed class FileCacheEntry
{
    private readonly string filePath;
    private UploadDescriptor content;
    private readonly bool needsSplit;

    public FileCacheEntry(ExportPackage package)
    {
        filePath = Path.Combine(package.WorkDirectory, package.PackageFileName);
        SetContent(CreateDescriptor(package));
        needsSplit = package.Items.Any(item => item.UseFileNameOnly) || package.GetUseLegacyLayout();
    }

    public string GetFilePath()
    {
        return filePath;
    }

    public UploadDescriptor GetContent()
    {
        return content;
    }

    public void SetContent(UploadDescriptor descriptor)
    {
        content = descriptor;
    }

    public bool NeedsSplit()
    {
        return needsSplit;
    }

    private UploadDescriptor CreateDescriptor(ExportPackage package)
    {
        byte[] data;
        try
        {
            data = File.ReadAllBytes(package.PackagePath);
            // Integer division truncates, so 1,500 bytes logs as 1 KB.
            int sizeInKb = data.Length / 1024;
            FileLogger.Debug(StringTable.kjf(1874091199) + sizeInKb.ToString() + StringTable.kjf(1874091179), null);
        }
        catch (Exception ex)
        {
            FileLogger.Error(StringTable.kjf(1874091169) + package.WorkDirectory + StringTable.kjf(1874128287), ex);
            // Read failures are logged and rethrown, so construction fails and nothing is deleted.
            throw;
        }

        try
        {
            // Delete errors are ignored because the bytes are already in memory.
            File.Delete(package.PackagePath);
        }
        catch (Exception)
        {
        }

        // This check runs after the file is deleted, so a package rejected for having two
        // file-name-only items no longer exists on disk.
        if (package.Items.Count(item => item.UseFileNameOnly) > 1)
        {
            throw new ExportException(StringTable.kjf(1874091134) + package.DocumentName);
        }

        UploadDescriptor descriptor = new UploadDescriptor
        {
            BoundingVolume = package.BoundingVolume,
            Data = data,
            FileExternalId = package.DocumentName,
            GeometrySelection = package.GeometrySelection,
            Owner = package.Project,
            PolygonCount = package.PolygonCount,
            ElementCount = package.ElementCount,
            Width = package.RoomCount
        };
        descriptor.SetEnabled(package.GetUseCompactXml());
        return descriptor;
    }
}
