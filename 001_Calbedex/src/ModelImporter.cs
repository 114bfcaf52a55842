/*
 * Builds a DocumentRecord from an export package during construction. The archive bytes are read
 * into memory, the archive file is removed, and package fields are copied onto the record. The
 * constructor also records whether the package needs review, which is true when any exported file
 * is embedded or the package is flagged.
 */
using System;
using System.IO;
using System.Linq;

internal sealed class ModelImporter
{
    private readonly string filePath;
    private DocumentRecord model;
    private readonly bool requiresReview;

    public ModelImporter(ExportPackage package)
    {
        filePath = Path.Combine(package.WorkDirectory, package.ArchiveFileName);
        SetModel(ReadModel(package));
        requiresReview = package.ExportedFiles.Any(file => file.IsEmbedded) || package.IsFlagged();
    }

    public string GetFilePath()
    {
        return filePath;
    }

    public DocumentRecord GetModel()
    {
        return model;
    }

    public void SetModel(DocumentRecord value)
    {
        model = value;
    }

    public bool RequiresReview()
    {
        return requiresReview;
    }

    private DocumentRecord ReadModel(ExportPackage package)
    {
        byte[] data;
        try
        {
            data = File.ReadAllBytes(package.MainArchivePath);
            // Integer division truncates, so a 1500-byte archive is logged as 1 KB.
            int sizeInKb = data.Length / 1024;
            FileLogger.Debug(StringResolver.Resolve(539616794) + sizeInKb.ToString() + StringResolver.Resolve(539616976), null);
        }
        catch (Exception exception)
        {
            // A read failure is logged with the work directory and rethrown, so the constructor
            // fails.
            FileLogger.Error(StringResolver.Resolve(539616735) + package.WorkDirectory + StringResolver.Resolve(539598418), exception);
            throw;
        }

        try
        {
            // The archive is deleted once its bytes are in memory; a failed delete is swallowed
            // and does not stop the import.
            File.Delete(package.MainArchivePath);
        }
        catch (Exception)
        {
        }

        // More than one embedded file throws DuplicateItemException naming the project; this check
        // comes after the delete, so a rejected package has already lost its archive file.
        if (package.ExportedFiles.Count(file => file.IsEmbedded) > 1)
        {
            throw new DuplicateItemException(StringResolver.Resolve(539616774) + package.ProjectId);
        }

        DocumentRecord record = new DocumentRecord();
        record.Path = package.BoundingVolume;
        record.Data = data;
        record.Name = package.ProjectId;
        record.Label = package.GeometrySelection;
        record.Owner = package.Options;
        record.Index = package.SheetCount;
        record.Version = package.PageCount;
        record.Size = package.PageIndex;
        record.SetFlag(package.IsHidden());
        return record;
    }
}
