/*
 * Manages Revit links in the active document for a model file, matching existing link types only
 * by file name, and records which projects link that file. A project is identified by its
 * ProjectInformation UniqueId, and the ids are kept in the LinkedModelGuids list of a per-file
 * record in the settings store. ResolvePath reloads or creates a link and adds the current id;
 * ResolveFolder deletes the link and removes the id; ResolveTemp calls ResolveFolder and then
 * deletes the file and its record, unless the record ties it to other projects.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public sealed class RevitLinkManager : IPathResolver
{
    private UIApplication uiApp;
    private readonly ISettingsStore modelHandler;
    public RevitLinkManager(UIApplication uiApp)
    {
        this.uiApp = uiApp;
        modelHandler = new MetadataStore();
    }

    /// <summary>
    /// This id is what gets added to and removed from LinkedModelGuids.
    /// </summary>
    public string GetOutputPath() => uiApp.ActiveUIDocument.Document.ProjectInformation.UniqueId;
    public string GetBasePath() => uiApp.ActiveUIDocument.Document.Title;
    /// <summary>
    /// The title is joined with the extension of the saved path; for an unsaved document the path
    /// is empty, so only the title is returned.
    /// </summary>
    public string GetRootPath()
    {
        Document doc = uiApp.ActiveUIDocument.Document;
        return doc.Title + Path.GetExtension(doc.PathName);
    }
    public string GetTempPath()
    {
        Document doc = uiApp.ActiveUIDocument.Document;
        // A detached document reports an empty string rather than its path.
        return doc.IsDetached ? string.Empty : doc.PathName;
    }

    public OperationResult2 ResolvePath(string tempRevitLinkModel)
    {
        Document document = uiApp.ActiveUIDocument.Document;
        // The list is collected once here and handed to IsLinked and ReloadLink, so both work on
        // the same snapshot.
        List<RevitLinkType> existingLinks = new FilteredElementCollector(document)
            .OfClass(typeof(RevitLinkType)).Cast<RevitLinkType>().ToList();
        // Only the file name is compared, so a link to a file of the same name in another folder
        // counts as already linked.
        string fileName = Path.GetFileName(tempRevitLinkModel);

        OperationResult2 callResult;


        if (IsLinked(tempRevitLinkModel, existingLinks))
        {
            callResult = ReloadLink(fileName, existingLinks);
        }
        else
        {
            try
            {
                using (Transaction transaction = new Transaction(document, "Continuing link publish"))
                {
                    transaction.Start();
                    // The false argument asks for an absolute rather than a relative link path.
                    RevitLinkOptions linkOptions = new RevitLinkOptions(false);
                    ModelPath modelPath = ModelPathUtils.ConvertUserVisiblePathToModelPath(tempRevitLinkModel);
                    // The link type and its instance are created in one transaction, so a failure
                    // before Commit leaves neither in place when the transaction is disposed.
                    LinkLoadResult linkLoadResult = RevitLinkType.Create(document, modelPath, linkOptions);
                    RevitLinkInstance.Create(document, linkLoadResult.ElementId);
                    transaction.Commit();
                }
                callResult = new OperationResult2(string.Empty, true);
            }
            catch (Exception ex)
            {
                // This path returns at once and skips the record update below.
                FileLogger.Error($"Error while creating Revit link. File: {fileName}", ex);
                var result = new OperationResult2();
                result.Success = false;
                result.Message = $"Error while creating Revit link. File: {fileName}";
                return result;
            }
        }

        // Both the reload and the create branches arrive here, and the current project id is
        // recorded only when that step succeeded.
        if (callResult.Success)
        {
            AddRevitLinkInCalbedexFortressData(tempRevitLinkModel);
        }

        return callResult;
    }
    public OperationResult2 ResolveFolder(string tempRevitLinkModel)
    {
        Document document = uiApp.ActiveUIDocument.Document;

        string revitLinkName;

        List<RevitLinkType> existingLinks = new FilteredElementCollector(document)
            .OfClass(typeof(RevitLinkType)).Cast<RevitLinkType>().ToList();
        string fileName = Path.GetFileName(tempRevitLinkModel);
        revitLinkName = fileName;
        OperationResult2 callResult;

        // Only the first link whose name matches is deleted; an exception on that link returns a
        // failure at once.
        foreach (var link in existingLinks)
        {
            try
            {
                if (link.Name != revitLinkName)
                {
                    continue;
                }

                using (Transaction transaction = new Transaction(document, "Continuing link publish"))
                {
                    transaction.Start();
                    // The link type is deleted by its Id inside the transaction opened above.
                    ThreadHelper.Send(_ => link.Document.Delete(link.Id), null);
                    transaction.Commit();
                }
                // The record is changed only after the deletion has been committed.
                RemoveRevitLinkFromCalbedexFortressData(tempRevitLinkModel);
                callResult = new OperationResult2();
                callResult.Success = true;
                return callResult;
            }

            catch (Exception ex)
            {
                FileLogger.Error($"Error while deleting existing Revit link. Link name: {link.Name}", ex);
                return new OperationResult2(string.Empty, false, $"Error while deleting existing Revit link. Link name: {link.Name}");
            }
        }

        // Reached when no link name matches, including when the document has no links.
        callResult = new OperationResult2();
        callResult.Success = false;
        callResult.Message = $"Revit link with name '{revitLinkName}' not found in the project.";
        return callResult;
    }

    public bool Exists(string tempRevitLinkModel)
    {
        var existingLinks = new FilteredElementCollector(uiApp.ActiveUIDocument.Document)
            .OfClass(typeof(RevitLinkType))
            .Cast<RevitLinkType>()
            .ToList();

        string revitLinkName = Path.GetFileName(tempRevitLinkModel);
        // Unlike IsLinked, this collects the link types afresh on every call.
        return existingLinks.Any(link => link.Name == revitLinkName);
    }
    public bool ContainsLinkNamed(string revitLinkName, List<RevitLinkType> existingLinks)
    {
        return existingLinks.Any(link => link.Name == revitLinkName);
    }
    public bool IsLinked(string tempRevitLinkModel, List<RevitLinkType> existingLinks)
    {
        string revitLinkName = Path.GetFileName(tempRevitLinkModel);
        return ContainsLinkNamed(revitLinkName, existingLinks);
    }

    public OperationResult2 ReloadLink(string revitLinkName, List<RevitLinkType> existingLinks)
    {
        _ = uiApp.ActiveUIDocument.Document;
        foreach (RevitLinkType link in existingLinks)
        {
            try
            {
                if (link.Name != revitLinkName)
                {
                    continue;
                }

                // Unlike ResolveFolder, no transaction is opened around the reload.
                ThreadHelper.Send(_ => link.Reload(), null);

                return new OperationResult2()
                {
                    Success = true
                };
            }

            catch (Exception ex)
            {
                FileLogger.Error($"Error while reloading Revit link. Link name: {link.Name}", ex);
                return new OperationResult2(string.Empty, false, $"Error while reloading Revit link. Link name: {link.Name}");
            }
        }

        // Reached only when no existing link carries the given name.
        return new OperationResult2()
        {
            Success = false,
            Message = $"Hello?! Revit link with name '{revitLinkName}' not found in the project. Weird."
        };
    }

    public OperationResult2 ResolveTemp(string tempRevitLinkModel)
    {
        // The result is discarded, so unlinking goes on even when no matching link was found or
        // its deletion failed.
        _ = ResolveFolder(tempRevitLinkModel);

        var existingTrackerInfo = modelHandler.GetSetting(tempRevitLinkModel);
        // More than one linked project id stops the unlink before the file is touched.
        if (existingTrackerInfo?.LinkedModelGuids != null && existingTrackerInfo.LinkedModelGuids.Count > 1)
        {
            // Multiple projects associated, do not allow unlinking.
            return new OperationResult2()
            {
                Success = false,
                Message = "Multiple projects were associated, unlinking to continue. Please revert back to version where model was associated with multiple projects and unlink before trying to unlink."
            };
        }

        string pluginGuid = GetOutputPath();
        // A single id that belongs to another project also stops it: with ["A"] and current id "B"
        // this fails, while ["B"], an empty list or no record at all lets deletion proceed.
        if (existingTrackerInfo?.LinkedModelGuids != null && existingTrackerInfo.LinkedModelGuids.Count == 1 && !existingTrackerInfo.LinkedModelGuids.Contains(pluginGuid))
        {
            return new OperationResult2()
            {
                Success = false,
                Message = "The temporary model is not linked to any projects."
            };
        }
        // Unlink model by deleting file from disk and removing association.
        try
        {
            // File.Delete does not throw when the file is already gone, so a missing file still
            // reaches the record removal.
            System.IO.File.Delete(tempRevitLinkModel);
            // The record is removed only after the file delete succeeded; if Delete throws, the
            // record stays and the exception message is returned.
            modelHandler.RemoveSetting(tempRevitLinkModel);
            return new OperationResult2()
            {
                Success = true,
                Message = "File unlinked and no longer associated with any projects."
            };
        }
        catch (Exception ex)
        {
            return new OperationResult2
            {
                Success = false,
                Message = $"Failed to unlink model: {ex.Message}"
            };
        }
    }

    public bool IsRooted()
    {
        // True once the document has been saved to a path.
        return !string.IsNullOrEmpty(uiApp.ActiveUIDocument.Document.PathName);
    }
    public bool IsValid()
    {
        // Returns the document's unsaved-changes flag.
        return uiApp.ActiveUIDocument.Document.IsModified;
    }

    public List<string> ListEntries(string filePath)
    {
        var info = modelHandler.GetSetting(filePath);
        // Never returns null; an unknown file gives an empty list.
        return info?.LinkedModelGuids ?? new List<string>();
    }

    private void AddRevitLinkInCalbedexFortressData(string localModelTemporaryFilePath)
    {
        var info = modelHandler.GetSetting(localModelTemporaryFilePath);
        // Without an existing record nothing is stored, so links to files the store does not know
        // are not tracked.
        if (info == null) return;

        string pluginProjectGuid = GetOutputPath();
        if (info.LinkedModelGuids == null)
        {
            info.LinkedModelGuids = new List<string>();
        }
        // Prevents duplicate ids, and the store is written only when the list actually changed.
        if (!info.LinkedModelGuids.Contains(pluginProjectGuid))
        {
            info.LinkedModelGuids.Add(pluginProjectGuid);
            modelHandler.SetSetting(localModelTemporaryFilePath, info);
        }
    }

    private void RemoveRevitLinkFromCalbedexFortressData(string localModelTemporaryFilePath)
    {
        var info = modelHandler.GetSetting(localModelTemporaryFilePath);
        if (info == null) return;

        string pluginProjectGuid = GetOutputPath();
        if (info.LinkedModelGuids != null)
        {
            // Remove returns false when the id is absent, so the store is left unwritten in that
            // case.
            if (info.LinkedModelGuids.Remove(pluginProjectGuid))
            {
                modelHandler.SetSetting(localModelTemporaryFilePath, info);
            }
        }
    }
}
