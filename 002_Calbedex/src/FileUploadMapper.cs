/*
 * Converts plugin file DTOs into server upload items. Drawings become DrawingUploadItem objects
 * enriched from matching DrawingInfo metadata, and models become Attachment objects carrying GUIDs
 * and status ids. Both paths derive a sanitized path from a property value or the file name. Only
 * when isMapping is set do they attach a BoxCADFile, which CreateBoxCADFile builds from the file's
 * box data and custom properties. A wrong file kind is only logged, so each input file still
 * yields one item, in input order.
 */
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System;
using System.Collections.Generic;
using System.Linq;

internal static class FileUploadMapper
{
    public static List<DrawingUploadItem> BuildUploadItems(List<PluginWeb_File> files,
        List<DrawingInfo> drawings, bool isMapping)
    {
        var serverFiles = new List<DrawingUploadItem>();
        foreach (var file in files)
        {
            // This check only logs, so a non-drawing file is still converted.
            Assertions.LogIfFalse(file.IsDrawing(), "Files marked as Model should not be added to drawings!");

            var boxFile = new DrawingUploadItem(file);

            var matchingDrawing = drawings.Find(d => d.Guid == boxFile.GetExternalId());
            // LogIfNull logs when no drawing shares the item's external id; its result decides
            // whether the drawing data and status are copied.
            if (Assertions.LogIfNull(matchingDrawing,
                "Metadata of File with CadId " + file.NativeCadName + " was not retrieved."))
            {
                boxFile.SetDrawingData(matchingDrawing.GetData());
                var cadId = FileGuids.GetCadId(file);
                if (!string.IsNullOrEmpty(cadId))
                {
                    boxFile.SetExternalUniqueId(cadId);
                    int parsedStatusId;
                    // The status comes from the title of the drawing property whose Guid equals
                    // the CAD id. A title of "12" gives 12, while a missing property or a
                    // non-numeric title leaves 0, which is still set.
                    int.TryParse(matchingDrawing.GetProperties().Find(p => p.Guid == cadId)?.GetTitle(), out parsedStatusId);
                    boxFile.SetSelectedStatusID(parsedStatusId);
                }
            }

            // The title prefers the text of property -987 over file.Title, and is then trimmed and
            // sanitized.
            var title = file.GetPropertyIfExists((EntityId)(-987L))?.TextValue ??
                        file.Title;
            boxFile.SetName(FilenameIllegalLetters.Replace(title.Trim()));
            var path = FilenameIllegalLetters.Replace(
                file.GetPropertyIfExists((EntityId)(-991L))?.TextValue ?? file.FileName, "_");
            boxFile.SetPath(path);

            BoxCADFile boxCADFile = isMapping
                ? CreateBoxCADFile(file, boxFile)
                : null;
            boxFile.SetBoxCADFile(boxCADFile);
            serverFiles.Add(boxFile);
        }

        return serverFiles;
    }

    public static List<Attachment> BuildModelUploadItems(List<PluginWeb_File> files,
        List<CadFileSource> sources, List<IdentifiedItem> fileModelStatuses, bool isFileList, bool isMapping)
    {
        var serverFiles = new List<Attachment>();
        foreach (var file in files)
        {
            Assertions.LogIfFalse(file.IsModel(), "Files marked as Drawing should not be added to models!");
            var boxFile = new Attachment(file);

            var englishTitleGuid = FileGuids.GetEnglishTitleGuid(file);
            boxFile.SetEnglishTitleGuid(englishTitleGuid);

            boxFile.SetRoomsGuid(file.RoomsExport.Key);

            var cadId = FileGuids.GetCadId(file);
            boxFile.SetExternalUniqueId(cadId);

            // fileModelStatuses may be null, in which case no status is set.
            var fileModelStatus = fileModelStatuses?.Find(status => status.Guid == cadId);
            if (fileModelStatus != null)
            {
                // If the parse fails, statusId is 0 and is still applied after the warning.
                if (!int.TryParse(fileModelStatus.GetStatusId(), out int statusId))
                    Logger.LogWarning("Status ID has failed to parse into integer.", null);

                boxFile.SetSelectedStatusID(statusId);
            }

            // Model items carry no display name, unlike drawings.
            boxFile.SetName(string.Empty);
            var path = FilenameIllegalLetters.Replace(
                file.GetPropertyIfExists((EntityId)(-991L))?.TextValue ??
                file.FileName,
                "_");
            boxFile.SetPath(path);

            BoxCADFile boxCADFile = isMapping
                ? CreateBoxCADFile(file, boxFile)
                : null;
            boxFile.SetBoxCADFile(boxCADFile);
            serverFiles.Add(boxFile);
            boxFile.SetIsFileList(isFileList);
        }

        return serverFiles;
    }

    private static BoxCADFile CreateBoxCADFile(PluginWeb_File importFile, Options2 boxFile)
    {
        string selectedAssetType = DropdownColumn.GetSelectedValue(importFile);
        // This stays null when no dropdown value is chosen or the value does not parse as an
        // EntityId, which leaves SelectedStatusID null.
        EntityId? fileAssetTypeEnum = null;
        if (!String.IsNullOrEmpty(selectedAssetType))
        {
            EntityId tempEnum;
            if (EntityId.TryParse(selectedAssetType, out tempEnum))
            {
                fileAssetTypeEnum = tempEnum;
            }
        }

        var returnValue = new BoxCADFile()
        {
            FolderID = importFile.BoxData.FolderId,
            Name = boxFile.FileName,
            ExistingBoxName = importFile.BoxData.BoxName,
            ExternalID = importFile.BoxData.DrawingExternalId,
            MasterID = importFile.BoxData.MasterId,
            Version = importFile.BoxData.Version,
            Path = importFile.BoxData.Path
        };
        // Both the Model and IFC asset types count as model files.
        returnValue.ModelFile = importFile.FileAssetType == DocumentKind.Model || importFile.FileAssetType == DocumentKind.IFC;

        // Only properties that PropertyFilters accepts as custom are converted and sent.
        returnValue.Properties = importFile.Properties.Where(property => PropertyFilters.IsCustomProperty(property))
            .Select(property => PluginWeb_Property.ToBoxCADProperty(property)).ToList();

        returnValue.SelectedStatusID = fileAssetTypeEnum;
        returnValue.StatusCodeRequired = false;
        returnValue.AssetTypeName = null;
        return returnValue;
    }
}
