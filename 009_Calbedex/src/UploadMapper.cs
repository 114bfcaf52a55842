/*
 * Turns plugin web files into upload records. Drawings go to PluginFileUpload and models to
 * PluginWebFileModel. Each record takes a tag from the file's selected mapping entry, a sort order
 * parsed from a matching layout or export-setting label, a display label and a CAD file name with
 * a suffix. When requested, CreateExtraArgs adds a BoxPropertyFilter preview. Type checks only log
 * a warning, so every input file produces one output item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal static class UploadMapper
{
    public static List<PluginFileUpload> BuildUploadItems(List<PluginWeb_File> files, List<ProjectInfo> layouts, bool includeExtraArgs)
    {
        List<PluginFileUpload> uploadItems = new List<PluginFileUpload>();

        foreach (PluginWeb_File file in files)
        {
            // Only logs a warning; a file that is not a drawing is still mapped.
            ValidationHelpers.WarnIfFalse(file.IsDrawing(), "File not a drawing");

            PluginFileUpload json2DBoxFile = new PluginFileUpload(file);
            // Matches the layout by GUID. Revision, tag and sort order are set only when a match
            // is found, and WarnIfNotNull returns the result of that check.
            ProjectInfo cadLayout = layouts.Find(x => x.Guid == json2DBoxFile.GetNativeFileGuid());

            if (ValidationHelpers.WarnIfNotNull(cadLayout, String.Concat("BoxCAD.", file.NativeCadName, ".")))
            {
                json2DBoxFile.UpdateRevision(cadLayout.GetTitle());

                string rvtExportGuid = FileMappingProvider.GetSelectedEntryId(file);

                if (!string.IsNullOrEmpty(rvtExportGuid))
                {
                    json2DBoxFile.SetTag(rvtExportGuid);

                    // When no item matches or the label is not an integer, index stays 0 and the
                    // sort order becomes 0.
                    int.TryParse(cadLayout.GetItems().Find(x => x.Guid == rvtExportGuid)?.GetLabel(), out int index);
                    json2DBoxFile.SetSortOrder(index);
                }
            }

            // Takes the label from property -987 when present, otherwise from the title. The value
            // is trimmed before the known suffix is stripped.
            string pluginWebFileName = file.GetPropertyIfExists((Identifier2)(-987L))?.TextValue ?? file.Title;
            json2DBoxFile.SetLabel(AppUtilities.StripKnownSuffix(pluginWebFileName.Trim()));

            string fileLocation = AppUtilities.BuildNameWithSuffix(file.GetPropertyIfExists(Identifier2.Calbedex_FileName)?.TextValue ?? file.FileName, "2DDrawing");
            json2DBoxFile.SetCadFileName(fileLocation);

            // Without extra args the preview is set to null.
            BoxPropertyFilter boxCADFileExtraArgs = includeExtraArgs ? CreateExtraArgs(file, json2DBoxFile) : null;

            json2DBoxFile.SetPreview(boxCADFileExtraArgs);

            uploadItems.Add(json2DBoxFile);
        }

        return uploadItems;
    }


    public static List<PluginWebFileModel> BuildModelItems(List<PluginWeb_File> webFiles, List<PluginConfig> cadLayouts, List<PluginData> exportSettings, bool isSelected, bool includeExtraArgs)
    {
        List<PluginWebFileModel> list = new List<PluginWebFileModel>();
        foreach (PluginWeb_File webFile in webFiles)
        {
            ValidationHelpers.WarnIfFalse(webFile.IsModel(), "File not a model");
            PluginWebFileModel jSON3DBoxFile = new PluginWebFileModel(webFile);
            string rvtExportGuid = FileMappingProvider.GetSelectedDisplayValue(webFile);
            jSON3DBoxFile.UpdateFileGuid(rvtExportGuid);
            jSON3DBoxFile.UpdateIsProcessed(webFile.RoomsExport.Key);
            string megaModelRvtExportGuid = FileMappingProvider.GetSelectedEntryId(webFile);
            jSON3DBoxFile.SetTag(megaModelRvtExportGuid);

            // exportSettings may be null, and then the sort order is not set.
            PluginData jSONRvtExport = exportSettings?.Find(x => x.Guid == megaModelRvtExportGuid);
            if (jSONRvtExport != null)
            {
                // On a parse failure the warning is logged and index is 0, so the sort order is
                // still set, to 0.
                if (!int.TryParse(jSONRvtExport.GetLabel(), out int index))
                {
                    FileLogger.Warn("Couldn't parse export settings index", null);
                }

                jSON3DBoxFile.SetSortOrder(index);
            }

            // Models always get an empty label, whereas drawings get theirs from a property or the
            // title.
            jSON3DBoxFile.SetLabel(string.Empty);

            string pluginWebFileName = webFile.GetPropertyIfExists(Identifier2.Calbedex_FileName)?.TextValue ?? webFile.FileName;
            string fileLocation = AppUtilities.BuildNameWithSuffix(pluginWebFileName, "3DModel");
            jSON3DBoxFile.SetCadFileName(fileLocation);

            BoxPropertyFilter extraArgs = includeExtraArgs ? CreateExtraArgs(webFile, jSON3DBoxFile) : null;

            jSON3DBoxFile.SetPreview(extraArgs);

            list.Add(jSON3DBoxFile);
            jSON3DBoxFile.SetIsSelected(isSelected);
        }
        return list;
    }


    private static BoxPropertyFilter CreateExtraArgs(PluginWeb_File file, UploadedFileBase uploadedFile)
    {
        // The status key becomes the parent id only when it is non-empty and parses as an
        // Identifier2; otherwise the parent id stays null.
        string rawMD5 = PropertyPlugin.GetStatusKey(file);
        Identifier2? md5;
        md5 = default(Identifier2?);

        if (!string.IsNullOrEmpty(rawMD5) && Identifier2.TryParse(rawMD5, out Identifier2 convertedMd5))
        {
            md5 = convertedMd5;
        }

        BoxPropertyFilter fileExtraArgs = new BoxPropertyFilter();
        fileExtraArgs.ReviewDate = file.BoxData.FolderId;
        fileExtraArgs.Title = uploadedFile.DisplayName;
        fileExtraArgs.SetCode(file.BoxData.BoxName);
        fileExtraArgs.Description = file.DrawingExternalId;
        fileExtraArgs.SetUserSiteId(file.BoxData.MasterId);
        fileExtraArgs.SetNotes(file.BoxData.Version);
        fileExtraArgs.SetReference(file.BoxData.Path);
        // Marked as archived only for the Model and IFC asset types.
        fileExtraArgs.SetIsArchived(file.FileAssetType == ModelType.Model || file.FileAssetType == ModelType.IFC);
        // Only properties for which HasValue is true are converted into attachments.
        fileExtraArgs.SetAttachments(file.Properties.Where(p => CollectionExtensions2.HasValue(p)).Select(PluginWeb_Property.ToBoxCADProperty).Cast<IFileInfo>().ToList());
        fileExtraArgs.SetParentId(md5);
        fileExtraArgs.SetIsLocked(false);
        fileExtraArgs.SetStatus(null);

        return fileExtraArgs;
    }
}
