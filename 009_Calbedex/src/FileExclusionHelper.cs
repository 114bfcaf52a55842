/*
 * Finds the level records that are tied to selected files and turns them into annotations.
 * CollectElements walks the level records and skips ignored ones. For each record that
 * ContainsExcludedFile matches, it builds at most one annotation per mapped level code and fills
 * two lookups: level id to key, and record GUID to item code.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal static class FileExclusionHelper
{
    #region Methods
    /// <summary>
    /// Uses the given file list, or the session's selected files when it is null. Model and IFC
    /// files never match. A View file matches when its native GUID is among the record's tags. Any
    /// other file matches when its selected mapping entry's item code equals the record's GUID. The
    /// method returns true at the first match.
    /// </summary>
    public static bool ContainsExcludedFile(CopiedRecord record, UploadSession session, ImportResult importResult, List<PluginWeb_File>? files)
    {
        foreach (PluginWeb_File file in files ?? session.SelectedFiles)
        {
            if (file.FileAssetType == ModelType.Model || file.FileAssetType == ModelType.IFC)
                continue;

            if (file.FileAssetType == ModelType.View && record.Tags.Exists(tag => tag == file.NativeFileGuid))
                return true;

            string entryId = FileMappingProvider.GetSelectedEntryId(file);
            if (entryId != null)
            {
                // If either the row lookup or the item search finds nothing, entry is null and the
                // file does not match.
                PluginEntry? entry = importResult.FindRow(file.NativeFileGuid)?.GetItems().Find(item => item.Guid == entryId);
                if (entry != null && entry.ItemCode == record.Guid)
                    return true;
            }
        }

        return false;
    }//ContainsExcludedFile()

    public static List<Annotation> CollectElements(UploadSession session, ImportResult importResult, out Dictionary<long, string> keysById, out Dictionary<string, string> itemsByGuid)
    {
        List<CopiedRecord> records = LevelMappingUploader.GetLevelRecords(session);
        List<Annotation> annotations = new List<Annotation>();
        keysById = new Dictionary<long, string>();
        itemsByGuid = new Dictionary<string, string>();

        foreach (CopiedRecord record in records)
        {
            // Ignored records are skipped entirely.
            if (record.GetIsIgnored())
                continue;

            // Passing null makes the check use the session's selected files.
            if (ContainsExcludedFile(record, session, importResult, null))
            {
                string key = record.GetMappedLevelCode();
                // Only one annotation is made per mapped level code, even when several records share that
                // key.
                if (!annotations.Exists(annotation => annotation.GetExternalId() == key))
                {
                    Annotation annotation = new Annotation();
                    annotation.SetExternalId(key);
                    annotation.SetName(record.ResolvedItem.GetTitle());
                    annotation.SetElevation(record.ResolvedItem.GetAmount().Value);
                    annotation.SetHasThreeD(true);
                    annotation.SetDefaultDrawingExternalId(record.ResolvedItem.GetUnit());
                    annotation.SetUserType(record.ResolvedItem.GetOwnerRecord());
                    annotations.Add(annotation);
                }

                // A later record with the same GetLevelId value replaces the earlier key.
                // itemsByGuid.Add throws if two matched records share a GUID.
                keysById[record.GetLevelId()] = key;
                itemsByGuid.Add(record.Guid, record.ResolvedItem.GetCode());
            }
        }

        return annotations;
    }//CollectElements()
    #endregion Methods
}//FileExclusionHelper
