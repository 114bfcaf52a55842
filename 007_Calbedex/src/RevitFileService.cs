/*
 * Attaches, reloads and removes Revit links in the active document for files given by full path,
 * matching each link type only by its file name. A successful attach or reload adds the host
 * project's unique id to the file's metadata in the JSON settings store, and a removal takes that
 * id out again. DeleteLinkedModelFile first removes the link and then reads that same metadata to
 * decide whether the file on disk and its metadata may be deleted. Every document query goes
 * through the active UI document at the time of the call. A separate sealed class holds export
 * options as public fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

public sealed class RevitLinkManager : ISettingsSource
{
    /// <summary>
    /// Read afresh on each call through ActiveUIDocument, so every result follows whichever
    /// document is active then, not the one active at construction.
    /// </summary>
    private UIApplication _uiApp;
    /// <summary>
    /// Per-file metadata keyed by the file's full path; its LinkedModelGuids list holds the unique
    /// ids of the host projects that link the file.
    /// </summary>
    private readonly IDataStore _metadataService;

    public RevitLinkManager(UIApplication uiApp)
    {
        _uiApp = uiApp;
        _metadataService = new JsonSettingsStore();
    }

    /// <summary>
    /// This id is the value written to and removed from LinkedModelGuids.
    /// </summary>
    public string GetProjectUniqueId()
    {
        return _uiApp.ActiveUIDocument.Document.ProjectInformation.UniqueId;
    }

    public string GetDocumentTitle()
    {
        return _uiApp.ActiveUIDocument.Document.Title;
    }

    /// <summary>
    /// For example, Title "Site" with PathName "C:\m\Site.rvt" gives "Site.rvt"; an unsaved
    /// document has an empty PathName, so only the title is returned.
    /// </summary>
    public string GetDocumentFileName()
    {
        var doc = _uiApp.ActiveUIDocument.Document;
        return doc.Title + Path.GetExtension(doc.PathName);
    }

    /// <summary>
    /// A detached document gives an empty string instead of its path.
    /// </summary>
    public string GetHostModelPath()
    {
        var doc = _uiApp.ActiveUIDocument.Document;
        if (!doc.IsDetached)
            return doc.PathName;
        return string.Empty;
    }

    /// <summary>
    /// Matching is by file name alone, so a file with the same name in another folder counts as
    /// already linked and is reloaded instead of attached. When creation throws, the method returns
    /// early and the metadata is not touched.
    /// </summary>
    public OperationResult2 AttachRevitLink(string fullFilePath)
    {
        var doc = _uiApp.ActiveUIDocument.Document;

        var revitLinkTypes = new FilteredElementCollector(doc)
            .OfClass(typeof(RevitLinkType)).Cast<RevitLinkType>().ToList();
        string fileName = Path.GetFileName(fullFilePath);

        OperationResult2 result;

        // Check if the Revit link already exists in the project
        if (IsLinkInList(fullFilePath, revitLinkTypes))
        {
            result = ReloadLinkByName(fileName, revitLinkTypes);
        }
        else
        {
            // If the link doesn't exist, create and attach a new Revit link
            try
            {
                using (Transaction t = new Transaction(doc, "Attach IFC File As Linked Revit Model"))
                {
                    t.Start();
                    // The false argument asks for an absolute rather than a relative link path.
                    var linkOptions = new RevitLinkOptions(false);

                    var fileModelPath = ModelPathUtils.ConvertUserVisiblePathToModelPath(fullFilePath);
                    LinkLoadResult loadResult = RevitLinkType.Create(doc, fileModelPath, linkOptions); // Create a link type
                    // The link type created above is placed in the model as an instance, and both
                    // steps share one transaction, so they commit together.
                    RevitLinkInstance.Create(doc, loadResult.ElementId); // Create the link instance within the Revit document
                    t.Commit();
                }

                result = new OperationResult2(string.Empty, true);
            }
            catch (Exception ex)
            {
                Logger.LogError("Failed to attach Revit link " + fileName + ".", ex);

                var failureResult = new OperationResult2();
                failureResult.Success = false;
                failureResult.Message =
                    "Failed to attach or create Revit link instance of " + fileName + ".";
                return failureResult;
            }
        }

        // Oppdater sync-tracking etter vellykket attach/reload
        if (result.Success)
        {
            // Runs for both a reload and a new attach, but only when it succeeded.
            UpdateSyncTracking(fullFilePath);
        }
        return result;
    }

    /// <summary>
    /// Deletes only the first link type whose Name equals the file name and returns at once. It
    /// reports not-found when no name matches.
    /// </summary>
    public OperationResult2 DeleteLinkedModel(string fullFilePath)
    {
        string fileName = null;
        var doc = _uiApp.ActiveUIDocument.Document;

        var revitLinkTypes = new FilteredElementCollector(doc)
            .OfClass(typeof(RevitLinkType)).Cast<RevitLinkType>().ToList();
        fileName = Path.GetFileName(fullFilePath);

        foreach (var revitLinkType in revitLinkTypes)
        {
            try
            {
                if (revitLinkType.Name != fileName) continue;

                using (Transaction t = new Transaction(doc, "Remove Revit Link"))
                {
                    t.Start();
                    // The delete is passed to UiDispatcher.Invoke with a null second argument,
                    // between the transaction's Start and Commit.
                    UiDispatcher.Invoke(_ => revitLinkType.Document.Delete(revitLinkType.Id), null);
                    t.Commit();
                }

                // Oppdater sync-tracking etter vellykket fjerning fra Revit
                UpdateSyncTrackingAfterDelete(fullFilePath);

                var successResult = new OperationResult2();
                successResult.Success = true;
                return successResult;
            }
            catch (Exception ex)
            {
                Logger.LogError("Failed to remove Revit link " + revitLinkType.Name + ".",
                    ex);

                return new OperationResult2(string.Empty, false,
                    "Failed to remove or delete Revit link " +
                    revitLinkType.Name + ".");
            }
        }

        var result = new OperationResult2();
        result.Success = false;
        result.Message = "Failed to find and delete Revit link " +
                         fileName + ". Perhaps it is used by other Revit links somewhere in your model.";

        return result;
    }

    /// <summary>
    /// DeleteLinkedModel runs first and its result is not used, so this host's id has already been
    /// removed before the metadata is loaded. Example: a file linked by this host and one other
    /// ends with one foreign id and is refused. A file linked only by this host ends with none and
    /// is deleted.
    /// </summary>
    public OperationResult2 DeleteLinkedModelFile(string fullFilePath)
    {
        DeleteLinkedModel(fullFilePath);

        // Sjekk metadata for å se om dette er en dobbel-ekspert modell
        var metadata = _metadataService.Load(fullFilePath);
        // More than one host id left means the file must stay.
        if (metadata?.LinkedModelGuids != null && metadata.LinkedModelGuids.Count > 1)
        {
            return new OperationResult2
            {
                Success = false,
                Message = "Kan ikke slette dobbel-ekspert modell. Begge ekspertenes modeller er nødvendige for å fungere korrekt."
            };
        }

        // A single remaining id other than this project's also blocks deletion. Missing metadata
        // or an empty list lets deletion go ahead.
        string currentModelGuid = GetProjectUniqueId();

        // Hvis det er en enkelt-ekspert modell, sjekk om den er i bruk av en annen host-modell
        if (metadata?.LinkedModelGuids != null && metadata.LinkedModelGuids.Count == 1 &&
            !metadata.LinkedModelGuids.Contains(currentModelGuid))
        {
            return new OperationResult2
            {
                Success = false,
                Message = "Kan ikke slette enkelt-ekspert modell som er i bruk av en annen host-modell."
            };
        }

        // The file is deleted before its metadata, so if File.Delete throws, the metadata remains
        // and the error text is returned.
        try
        {
            // Slett IFC-filen fra disk
            File.Delete(fullFilePath);

            // Slett metadata-filen
            _metadataService.Delete(fullFilePath);

            return new OperationResult2
            {
                Success = true,
                Message = $"Filen og tilhørende metadata ble slettet fra synkroniseringsystemet. Bruk 'Remove from Revit Links' for å fjerne den fra Revit-modellen."
            };
        }
        catch (Exception ex)
        {
            return new OperationResult2
            {
                Success = false,
                Message = $"Feil ved sletting av fil: {ex.Message}"
            };
        }
    }

    /// <summary>
    /// True when any link type in the active document has the file's name.
    /// </summary>
    public bool IsLinkLoaded(string fullFilePath)
    {
        var revitLinkTypes = new FilteredElementCollector(_uiApp.ActiveUIDocument.Document)
            .OfClass(typeof(RevitLinkType)).Cast<RevitLinkType>().ToList();
        string fileName = Path.GetFileName(fullFilePath);
        return revitLinkTypes.Any(r => r.Name == fileName);
    }

    /// <summary>
    /// Oppdaterer sync-tracking etter vellykket attach/reload
    /// </summary>
    private void UpdateSyncTracking(string fullFilePath)
    {
        // Ids are recorded only for files that already have metadata; no metadata is created here.
        var existingMetadata = _metadataService.Load(fullFilePath);
        if (existingMetadata == null)
            return;

        string currentModelGuid = GetProjectUniqueId();

        if (existingMetadata.LinkedModelGuids == null)
            existingMetadata.LinkedModelGuids = new List<string>();

        // Keeps each host id unique and saves only when the list actually changed.
        if (!existingMetadata.LinkedModelGuids.Contains(currentModelGuid))
        {
            existingMetadata.LinkedModelGuids.Add(currentModelGuid);
            _metadataService.Save(fullFilePath, existingMetadata);
        }
    }

    /// <summary>
    /// Oppdaterer sync-tracking etter at lenken er fjernet fra Revit
    /// </summary>
    private void UpdateSyncTrackingAfterDelete(string fullFilePath)
    {
        // Without metadata there is nothing to update.
        var existingMetadata = _metadataService.Load(fullFilePath);
        if (existingMetadata == null)
            return;

        var currentModelGuid = GetProjectUniqueId();

        if (existingMetadata.LinkedModelGuids != null)
        {
            // Remove returns false when this host's id is absent, so nothing is saved in that
            // case.
            if (existingMetadata.LinkedModelGuids.Remove(currentModelGuid))
            {
                _metadataService.Save(fullFilePath, existingMetadata);
            }
        }
    }

    public bool HasSavedPath()
    {
        // An empty PathName means the document has never been saved to disk.
        return !string.IsNullOrEmpty(_uiApp.ActiveUIDocument.Document.PathName);
    }

    public bool IsDocumentModified()
    {
        return _uiApp.ActiveUIDocument.Document.IsModified;
    }

    /// <summary>
    /// Gives an empty list when there is no metadata or no id list, so callers never get null.
    /// </summary>
    public List<string> GetSyncMetadataLinkedModelGuids(string fullFilePath)
    {
        var metadata = _metadataService.Load(fullFilePath);

        return metadata?.LinkedModelGuids ?? new List<string>();
    }

    /// <summary>
    /// String == is ordinal and case-sensitive, so "A.ifc" and "a.ifc" count as different links.
    /// </summary>
    public bool ContainsLinkWithFileName(string fileName, List<RevitLinkType> revitLinkTypes)
    {
        return revitLinkTypes.Any(r => r.Name == fileName);
    }

    /// <summary>
    /// Drops the directory, so a full path matches any link type that has the same file name.
    /// </summary>
    public bool IsLinkInList(string fullFilePath, List<RevitLinkType> revitLinkTypes)
    {
        string currentFileName = Path.GetFileName(fullFilePath);
        return ContainsLinkWithFileName(currentFileName, revitLinkTypes);
    }

    /// <summary>
    /// Reloads only the first link type with a matching name. The catch covers only that reload,
    /// and not-found is reported when no name matches.
    /// </summary>
    public OperationResult2
        ReloadLinkByName(string fileName,
            List<RevitLinkType> revitLinkTypes)
    {
        var doc = _uiApp.ActiveUIDocument.Document;

        foreach (var revitLinkType in revitLinkTypes)
        {
            try
            {
                if (revitLinkType.Name != fileName) continue;

                UiDispatcher.Invoke(_ => revitLinkType.Reload(), null);

                var result = new OperationResult2();
                result.Success = true;

                return result;
            }
            catch (Exception ex)
            {
                Logger.LogError("Failed to reload Revit link " + revitLinkType.Name + ".", ex);

                return new OperationResult2(string.Empty, false,
                    "Failed to reload Revit link " + revitLinkType.Name + ".");
            }
        }

        var failureResult = new OperationResult2();
        failureResult.Success = false;
        failureResult.Message = "Could not find existing Revit link " + fileName + ".";
        return failureResult;
    }
}


/// <summary>
/// Plain data holder with public mutable fields; ComVisible(false) hides it from COM clients.
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)]
public sealed class ExportOptions2
{
    public string Label;
    public int Columns;
    public double Ratio;
    public int Rows;
    public double Spacing;
    public string Path;
    public bool Enabled;

    // Default Values
    public double MinValue = double.PositiveInfinity;
    public double MaxValue = double.PositiveInfinity;
    /// <summary>
    /// Starts as the zero pointer until a caller assigns a handle.
    /// </summary>
    public IntPtr Handle = IntPtr.Zero;
}
