/*
 * Turns raw plugin file records into upload items. BuildBoxFiles makes SheetItem drawings matched
 * against remote models, and BuildFileItems makes IfcUploadContext model uploads matched against
 * status data. Both produce one item per input file, in input order. Each file is wrapped, given
 * an entry id and number, a name and a file name. CadBoxFilter metadata from GetBoxMetaDataFrom is
 * attached only when strongGUID is true; otherwise the metadata is set to null.
 */
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System.Collections.Generic;
using System.Linq;

internal static class PluginFileImporter
{
    /// <summary>
    /// Creates a list of boxfiles from the raw plugin data.
    /// </summary>
    /// <param name="rawPluginFileData"></param>
    /// <param name="remoteModels"></param>
    /// <param name="strongGUID">Whether box metadata is attached to each item.</param>
    public static List<SheetItem> BuildBoxFiles(List<PluginWeb_File> rawPluginFileData, List<ProjectDetails> remoteModels, bool strongGUID)
    {
        var boxFile = new List<SheetItem>();
        foreach (var pluginFile in rawPluginFileData)
        {
            // Only logs; a file that fails the drawing check is still converted and added.
            ConditionRules.LogIfFalse(pluginFile.IsDrawing(), ResourceStringLoader.LookupString(1372559773));

            var boxDrawing = new SheetItem(pluginFile);

            // Matches a remote model by GUID; Find yields null when none matches.
            var existingModelAsset = remoteModels
                .Find(item => item.Guid == boxDrawing.GetGuid());

            if (ConditionRules.LogIfNotNull(existingModelAsset, string.Concat(ResourceStringLoader.LookupString(1372559679), pluginFile.NativeCadName, ResourceStringLoader.LookupString(1372559658))))
            {
                boxDrawing.UpdateNote(existingModelAsset.GetSource());

                string selectedEntryId = CadFilePropertyProvider.GetSelectedEntryId(pluginFile);
                if (!string.IsNullOrEmpty(selectedEntryId))
                {
                    boxDrawing.SetEntryId(selectedEntryId);
                    // If no entry has this id, or its value is not an integer, TryParse leaves
                    // entryNumber at 0 and 0 is stored. For example, a value of "12" gives 12 and
                    // "A" gives 0.
                    int.TryParse(existingModelAsset.GetEntries().Find(item => item.Guid == selectedEntryId)?.GetValue(), out int entryNumber);
                    boxDrawing.SetEntryNumber(entryNumber);
                }
            }

            // Name explicitly set by user, else the title
            string name = pluginFile.GetPropertyIfExists((EntityId)(-987L))?.TextValue ?? pluginFile.Title;

            // Trimmed first so surrounding whitespace does not affect extension stripping.
            boxDrawing.SetName(AppUtilities.StripKnownExtension(name.Trim()));

            // A value from this property, when present, takes precedence over the record's
            // FileName.
            string fileName = AppUtilities.BuildFileName(pluginFile.GetPropertyIfExists((EntityId)(-991L))?.TextValue ?? pluginFile.FileName, ResourceStringLoader.LookupString(1372559575));
            boxDrawing.SetFileName(fileName);

            CadBoxFilter meta = strongGUID ? GetBoxMetaDataFrom(pluginFile, boxDrawing) : null;

            boxDrawing.SetMetaData(meta);

            boxFile.Add(boxDrawing);
        }

        return boxFile;
    }

    public static List<IfcUploadContext> BuildFileItems(List<PluginWeb_File> rawPluginFileData, List<CadModel2> remoteModels, List<PluginStatusData> statusData, bool isOverwrite, bool strongGUID)
    {
        var uploadFiles = new List<IfcUploadContext>();
        foreach (var pluginFile in rawPluginFileData)
        {
            ConditionRules.LogIfFalse(pluginFile.IsModel(), ResourceStringLoader.LookupString(1372559580));

            var uploadContext = new IfcUploadContext(pluginFile);

            string displayName = CadFilePropertyProvider.GetSelectedDisplayValue(pluginFile);
            uploadContext.UpdateDisplayName(displayName);
            uploadContext.UpdateIsDraft(pluginFile.RoomsExport.Key);

            string fileGuid = CadFilePropertyProvider.GetSelectedEntryId(pluginFile);
            uploadContext.SetEntryId(fileGuid);

            // A null statusData list is allowed and means no entry number is set.
            PluginStatusData foundStatus = statusData != null ? statusData.Find(item => item.Guid == fileGuid) : null;

            if (foundStatus != null)
            {
                // A failed parse logs a warning but still stores entryNumber, which is then 0.
                if (!int.TryParse(foundStatus.GetTitle(), out int entryNumber))
                {
                    Logger.LogWarning(ResourceStringLoader.LookupString(1372559482), null);
                }
                uploadContext.SetEntryNumber(entryNumber);
            }

            // Model uploads always get an empty name, unlike drawings, which use the property or
            // title.
            uploadContext.SetName(string.Empty);

            string fileName = AppUtilities.BuildFileName(pluginFile.GetPropertyIfExists((EntityId)(-991L))?.TextValue ?? pluginFile.FileName, ResourceStringLoader.LookupString(1372564881));
            uploadContext.SetFileName(fileName);

            CadBoxFilter meta = strongGUID ? GetBoxMetaDataFrom(pluginFile, uploadContext) : null;
            uploadContext.SetMetaData(meta);

            uploadFiles.Add(uploadContext);
            uploadContext.SetIsOverwrite(isOverwrite);
        }

        return uploadFiles;
    }

    /// <summary>
    /// Copies the record's box data, identifier and external id into a new CadBoxFilter. The status
    /// key is parsed into an EntityId, and an empty or unparseable key leaves the review date null.
    /// </summary>
    private static CadBoxFilter GetBoxMetaDataFrom(PluginWeb_File e, FileRecord2 record)
    {
        string value = BoxStatusPropertyHandler.GetStatusKey(e);

        EntityId? parsedMasterGUID = null;

        // We have found guid
        if (!string.IsNullOrEmpty(value))
        {
            if (EntityId.TryParse(value, out EntityId masterGUID))
            {
                parsedMasterGUID = masterGUID;
            }
        }

        CadBoxFilter boxData = new CadBoxFilter();
        boxData.Deadline = e.BoxData.FolderId;
        boxData.Name = record.Identifier;
        boxData.SetDescription(e.BoxData.BoxName);
        boxData.Code = e.DrawingExternalId;
        boxData.SetStartDate(e.BoxData.MasterId);
        boxData.SetOwner(e.BoxData.Version);
        boxData.SetTag(e.BoxData.Path);
        // True only for Model and IFC file types.
        boxData.SetIsArchived(e.FileAssetType == ViewFileType.Model || e.FileAssetType == ViewFileType.IFC);
        // Only properties passing HasPositiveMasterId are converted and stored as display items.
        boxData.SetItems(e.Properties.Where(by => PropertyListExtensions.HasPositiveMasterId(by)).Select(x => PluginWeb_Property.ToBoxCADProperty(x)).Cast<IDisplayInfo>().ToList());
        boxData.SetReviewDate(parsedMasterGUID);
        boxData.SetIsEnabled(false);
        boxData.SetCategory(null);

        return boxData;
    }
}
