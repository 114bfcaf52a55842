/*
 * Exposes the active Revit document to the delivery configuration: its identity, title and path,
 * and the management of Revit links to files. GetPath loads or reloads a link and then records the
 * current document's project-information unique ID against the file in the settings store.
 * GetBackupPath deletes the matching link type and removes that record. GetTempPath unloads the
 * link, then deletes the file from disk only when no other document is recorded as linking it.
 * Every call reads the active document at call time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

public sealed class RevitDocumentService : IDeliveryConfig {
    UIApplication uIApplication;
    private readonly ISettingsStore _settingsStore;

    public RevitDocumentService(UIApplication uIApplication) {
        this.uIApplication = uIApplication;

        // Settings are keyed by file path and hold the IDs of the documents that link each file.
        _settingsStore = new MetadataStore();
    }

    /// <inheritdoc />
    public string GetEndpoint() => uIApplication.ActiveUIDocument.Document.ProjectInformation.UniqueId;

    /// <inheritdoc />
    public string GetTitle() => uIApplication.ActiveUIDocument.Document.Title;

    /// <inheritdoc />
    public string GetHost() {
        var doc = uIApplication.ActiveUIDocument.Document;
        // For example, Title "Tower" and PathName "C:\p\Tower.rvt" give "Tower.rvt". An unsaved
        // document has an empty PathName, so only the title is returned.
        var path = doc.Title + Path.GetExtension(doc.PathName);
        return path;
    }

    /// <inheritdoc />
    public string GetToken() {
        var doc = uIApplication.ActiveUIDocument.Document;
        // A detached document returns an empty token instead of its path.
        if (!doc.IsDetached) {
            return doc.PathName;
        }
        return string.Empty;
    }

/// <inheritdoc />
public ModelLink GetPath(string path) {
    var doc = uIApplication.ActiveUIDocument.Document;

    // Links are matched by comparing the link type's Name with the file name of path, so two files
    // with the same name in different folders count as the same link.
    var revitDoc = new FilteredElementCollector(doc)
                  .OfClass(typeof(RevitLinkType)).Cast<RevitLinkType>().ToList();

    var title = Path.GetFileName(path);
    ModelLink successRes;
    // An existing link is reloaded instead of being created again.
    if (HasLink(path, revitDoc)) {
        successRes= ReloadExistingLink(title, revitDoc);
    }
    else {
        try {
            // Creating the link type and the instance both change the document, so they run inside
            // one transaction. An exception anywhere here is logged and returned as a failure, and
            // nothing is marked.
            using (var tran = new Transaction(doc, "Open Source Doc.")) {
                tran.Start();
                var roption = new RevitLinkOptions(false);

                var modelpath = ModelPathUtils.ConvertUserVisiblePathToModelPath(path);

                var site = RevitLinkType.Create(doc, modelpath, roption);
                var link = RevitLinkInstance.Create(doc, site.ElementId);

                tran.Commit();
            }
            successRes = new ModelLink(string.Empty, true);
        }
        catch (Exception ex) {
            DiagnosticLogger.LogError("Did not succeed in loading '" + title + "'.", ex);
            return new ModelLink(){success = false, error = "Did not load '" + title + "' the Revit Docuemnt."};
        }
    }
    
    // If we had a success we need to set the shared parameter.
    if (successRes.success) {
        // Runs only on success, and it records nothing when the settings store has no entry for
        // the path.
        MarkReceivingDocument(path);
    }
    
    return successRes;
}

    /// <inheritdoc />
    public ModelLink GetBackupPath(string path) {
        var doc = uIApplication.ActiveUIDocument.Document;

        var revitDoc = new FilteredElementCollector(doc).OfClass(typeof(RevitLinkType)).Cast<RevitLinkType>().ToList();
        var title = Path.GetFileName(path);
        foreach (var link in revitDoc) {
            try {
                if (link.Name != title) {
                    continue;
                }

                // The link type is deleted through Dispatcher2 inside a transaction. The first
                // name match returns, so at most one link is removed per call.
                using (var tran = new Transaction(doc, "Delele Revit Link for Overwriting Revit File.")) {
                    tran.Start();
                    Dispatcher2.Invoke(_ => link.Document.Delete(link.Id), null);
                    tran.Commit();
                }
                // Runs only after the commit succeeds.
                UnmarkReceivingDocument(path);

                return new ModelLink {success = true};
            }
            catch (Exception ex) {
                DiagnosticLogger.LogError("Did not succeed in unloading '" + link.Name + "'.", ex);
                return new ModelLink(string.Empty, false,
                    "Did not succeed in unloading " + link.Name + " try unloading manually.");
            }
        }

        // Reached when no link type has the file name.
        return new ModelLink {success = false, error = "Did not find '" + title + "' in the Revit Docuemnt."};
    }

    /// <inheritdoc />
    public ModelLink GetTempPath(string path) {
        var unloadRes = GetBackupPath(path);
        // A failed unload blocks deletion only if the link is still present; when no link is found
        // at all, deletion continues.
        if (!unloadRes.success && HasLink(path)) {
            return unloadRes;
        }
        
        // Handle deleting the referenced files.
        var extStorePath = _settingsStore.LoadSetting(path);
        // After a successful unload the current ID has been removed, so any remaining IDs belong
        // to other documents. Two or more IDs always block; exactly one blocks unless it is this
        // document's own. For example, [A, B] blocks, [A] with current A allows, [B] blocks, and
        // an empty or absent list allows.
        if (extStorePath?.LinkedModelGuids != null && extStorePath.LinkedModelGuids.Count>1) {
            return new ModelLink() {success = false, error = "File can not be deleted, since it is used as a source for other Revit Sheets & Views."};
        }
        var cur_doc_guid = this.GetEndpoint();
        if (extStorePath?.LinkedModelGuids != null && extStorePath.LinkedModelGuids.Count == 1
        &&  !extStorePath.LinkedModelGuids.Contains(cur_doc_guid)) {
            // If the only linking document is another one, deletion is not allowed.
            return new ModelLink() {success = false, error = "File can not be deleted, since it is used as a source for other Revit Sheets & Views."};
        }

        // Then try to delete the file.
        try {
            // The settings entry is removed only after the file delete succeeds, so a failed
            // delete keeps the link records.
            File.Delete(path);
            
            _settingsStore.RemoveSetting(path);
            
            return new ModelLink() {success = true, error = "File deleted."};
        }
        catch (Exception e) {
            return new ModelLink() {success = false, error = "Something went wrong and the file could not be deleted: " + e.Message};
        }
    }

    /// <inheritdoc />
    public bool HasLink(string path) {
        var doc = uIApplication.ActiveUIDocument.Document;

        var revitDoc = new FilteredElementCollector(doc).OfClass(typeof(RevitLinkType)).Cast<RevitLinkType>().ToList();
        var title = Path.GetFileName(path);

        return revitDoc.Any(link => link.Name == title);
    }

    /// <summary>
    /// Compares exact names, as the other lookups do.
    /// </summary>
    public bool HasLinkWithName(string tile, List<RevitLinkType> revitLinkTypes) {
        return revitLinkTypes.Any(link => link.Name == tile);
    }

    public bool HasLink(string path, List<RevitLinkType> revitLinkTypes) {
        var title = Path.GetFileName(path);

        return HasLinkWithName(title, revitLinkTypes);
    }

    /// <summary>
    /// Only the first link type whose name equals title is reloaded, through Dispatcher2. A reload
    /// error is logged and returned as a failure rather than thrown.
    /// </summary>
    public ModelLink ReloadExistingLink(string title, List<RevitLinkType> revitLinkTypes) {
        var doc = uIApplication.ActiveUIDocument.Document;
        foreach (var link in revitLinkTypes) {
            try {
                if (link.Name != title) {
                    continue;
                }

                Dispatcher2.Invoke(_ => link.Reload(), null);
                return new ModelLink() {success = true};
            }
            catch (Exception ex) {
                DiagnosticLogger.LogError("Did not succeed in reloading '" + link.Name + "'.", ex);
                return new ModelLink(string.Empty, false,
                    "Did not succeed in refreshing " + link.Name + " try refreshing manually.");
            }
        }

        return new ModelLink() {success = false, error = "Did not find '" + title + "' in the Revit Document."};
    }

    /// <summary>
    /// A document that has never been saved has an empty PathName.
    /// </summary>
    public bool HasBeenSaved() =>
        string.IsNullOrEmpty(uIApplication.ActiveUIDocument.Document.PathName) is false;

    public bool GetIsDebug() => uIApplication.ActiveUIDocument.Document.IsModified;

    /// <inheritdoc />
    public List<string> GetKeys(string path) {
        // Get is placed or not.
        var extStorePath = _settingsStore.LoadSetting(path);
        
        // Returns an empty list when the path has no settings entry or no IDs.
        return extStorePath?.LinkedModelGuids ?? new List<string>();
    }

    /// <summary>
    /// Remember current document.
    /// </summary>
    private void MarkReceivingDocument(string path) {
        // No settings entry is created here, so marking does nothing for a path that has none.
        var extStorePath = _settingsStore.LoadSetting(path);
        if (extStorePath is null) {
            return;
        }

        var cur_doc_guid = this.GetEndpoint();
        
        if (extStorePath.LinkedModelGuids is null)
            extStorePath.LinkedModelGuids = [];
        
        // Each document ID is stored once, and settings are saved only when the list changes.
        if (!extStorePath.LinkedModelGuids.Contains(cur_doc_guid)) {
            extStorePath.LinkedModelGuids.Add(cur_doc_guid);
            
            _settingsStore.SaveSetting(path, extStorePath);
        }
    }
    
    private void UnmarkReceivingDocument(string path) {
        var extStorePath = _settingsStore.LoadSetting(path);
        
        if (extStorePath is null) {
            return;
        }

        var cur_doc_guid = this.GetEndpoint();
        // Saves only when the current ID was actually present and removed.
        if (extStorePath.LinkedModelGuids is not null
        &&  extStorePath.LinkedModelGuids.Remove(cur_doc_guid)) {
            _settingsStore.SaveSetting(path, extStorePath);
        }
    }
}
