/*
 * Decides which level records are referenced by pending upload files, and turns the referenced,
 * unlocked ones into Annotation objects. CollectAssets takes every record from
 * LevelMappingSync.GetLevelRecords and skips locked ones. It asks ContainsMatchingFile whether any
 * pending file points at the record, either directly through a view id or through a sheet resolved
 * by the ExportReport2 mapper. For each match it adds an annotation the first time a location code
 * appears, and records the level-id and sheet-code lookups.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal static class CollectViewAssets
{
    public static bool ContainsMatchingFile(LinkedItem project, UploadController controller,
        ExportReport2 revitDataMapper, List<PluginWeb_File> filesToChange)
    {
        // A null list falls back to the controller's pending files; CollectAssets always passes
        // null, so it always checks the pending files.
        var newFilesToChange = filesToChange ?? controller.PendingFiles;
        foreach (var fileToChange in newFilesToChange)
        {
            // Model and IFC files can never make a record match.
            if (fileToChange.FileAssetType == ViewFileType.Model || fileToChange.FileAssetType == ViewFileType.IFC)
                continue;

            // A view file matches at once when its NativeFileGuid is in the record's uti list,
            // without any sheet lookup.
            if (fileToChange.FileAssetType == ViewFileType.View && project.uti.Exists(viewId => viewId == fileToChange.NativeFileGuid))
                return true;

            var escapedGuid = CadFilePropertyProvider.GetSelectedEntryId(fileToChange);
            // Files with no selected entry id cannot be resolved to a sheet, so they are skipped
            // rather than treated as a mismatch.
            if (escapedGuid is null)
                continue;

            var revitView = revitDataMapper.FindItemByGuid(fileToChange.NativeFileGuid);
            
            // If the mapper finds no item, viewSheet stays null and the file does not match.
            var viewSheet = revitView?.mff().Find(sheet => sheet.Guid == escapedGuid);
            
            if (viewSheet is not null && viewSheet.mmy == project.Guid)
                return true;
        }

        // An empty file list also ends here with false.
        return false;
    }

    /// <summary>
    /// Builds one Annotation per distinct location code, and fills the two lookups for every
    /// matching unlocked sheet.
    /// </summary>
    public static List<Annotation> CollectAssets(UploadController doc, ExportReport2 helper,
        out Dictionary<long, string> disMapTuples,
        out Dictionary<string, string> sheetIdDesc)
    {
        var allSheets = LevelMappingSync.GetLevelRecords(doc);
        var result = new List<Annotation>();

        disMapTuples = new Dictionary<long, string>();
        sheetIdDesc = new Dictionary<string, string>();
        foreach (var sheetData in allSheets)
        {
            if (sheetData.GetIsLocked())
                continue;

            if (ContainsMatchingFile(sheetData, doc, helper, null))
            {
                var disciplineMapId = sheetData.GetLocation();
                // A linear scan keeps one annotation per location code, so the first matching
                // record for a code supplies its name, elevation and other fields. For example,
                // records with locations A, A, B give two annotations, and the first A record
                // supplies the name for A.
                if (!result.Exists(discipline => discipline.GetExternalId() == disciplineMapId))
                {
                    var discipline = new Annotation();
                    discipline.SetExternalId(disciplineMapId);
                    discipline.SetName(sheetData.Resource.GetTitle());
                    discipline.SetElevation(sheetData.Resource.GetAmount().Value);
                    discipline.SetHasThreeD(true);
                    discipline.SetDefaultDrawingExternalId(sheetData.Resource.GetUnit());
                    discipline.SetUserType(sheetData.Resource.GetOwnerRecord());
                    result.Add(discipline);
                }
                // The indexer overwrites, so if two records share a level id, the later record's
                // location wins.
                disMapTuples[sheetData.GetLevelId()] = disciplineMapId;
                // Dictionary.Add throws ArgumentException if two matching records share a Guid.
                sheetIdDesc.Add(sheetData.Guid, sheetData.Resource.GetCode());
            }
        }

        return result;
    }
}
