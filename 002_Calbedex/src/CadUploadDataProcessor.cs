/*
 * Two null-tolerant helpers modify a CAD_BoxUploadData in place. SyncUploadData merges another
 * instance's columns, properties and existing files into it, keyed by master ID.
 * ClearDropdownValues blanks the text, dropdown and date values of every property.
 */
using Calbedex.Plugins.Core.RPC;

internal static class CadUploadDataProcessor
{
    public static void SyncUploadData(CAD_BoxUploadData uploadData, CAD_BoxUploadData uploadDataToMergeIn)
    {
        // A null target or a null source makes the merge a silent no-op rather than an error.
        if (uploadData == null || uploadDataToMergeIn == null) {
            return;
        }

        uploadData.Columns.MergeBy(uploadDataToMergeIn.Columns, u => u.PropertyDefinitionMasterID);
        uploadData.Properties.MergeBy(uploadDataToMergeIn.Properties, u => u.PropertyDefinitionMasterID);
        uploadData.ExistingFiles.MergeBy(uploadDataToMergeIn.ExistingFiles, f => f.MasterID);
    }

    public static void ClearDropdownValues(CAD_BoxUploadData uploadData)
    {
        if (uploadData == null) {
            return;
        }

        // Only the values are reset and the property entries stay in the list. A property without
        // a DropdownValue still has its text and date cleared.
        uploadData.Properties.ForEach(p =>
        {
            p.TextValue = string.Empty;
            if (p.DropdownValue != null) {
                p.DropdownValue.Value = string.Empty;
                p.DropdownValue.SelectedEntry = null;
                p.DropdownValue.SelectedKey = string.Empty;
            }

            p.DateTimeValue = null;
        });
    }
}
