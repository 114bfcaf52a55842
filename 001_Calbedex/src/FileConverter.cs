/*
 * Turns web file records into sheet records for drawings and into upload entries for models,
 * producing one output per input in input order. Each conversion checks the file kind and takes
 * title, file name and revision from file properties. It also uses the drawing or export-option
 * list entry whose Guid matches. When requested, CreateBoxCadFile attaches a box CAD description
 * built from the file's box data and its upload-defined properties.
 */
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.RPC;

#nullable enable


static class FileConverter
{
    public static List<SheetRecord> ConvertToDrawings(List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File> files, List<DrawingFile> drawings, bool includeBoxFile)
    {
        var records = new List<SheetRecord>();

        foreach (var file in files)
        {
            CheckHelpers.CheckWithReport(file.IsDrawing(), StringResolver.Resolve(539619428));

            var record = new SheetRecord(file);
            // The drawing is matched on the record's native file GUID. Find gives null when
            // nothing matches, and IsPresent is then given a message naming the file.
            var drawing = drawings.Find(g => g.Guid == record.GetNativeFileGuid());
            if (CheckHelpers.IsPresent(drawing, StringResolver.Resolve(539621254) + file.NativeCadName + StringResolver.Resolve(539621369)))
            {
                record.UpdateMessage(drawing.GetTitle());
                var entryId = CadProgramProperty.GetEntryId(file);
                if (!string.IsNullOrEmpty(entryId))
                {
                    record.UpdateRemarks(entryId);
                    // A missing entry or a non-integer note leaves revision at 0, because TryParse
                    // sets its out value to 0 on failure, and that 0 is still stored.
                    int.TryParse(drawing.GetEntries().Find(ln => ln.Guid == entryId)?.GetNote(), out var revision);
                    record.UpdateFileRevision(revision);
                }
            }

            // Text of property -987 takes precedence over file.Title; the trimmed result then goes
            // through StripKnownSuffix.
            var title = file.GetPropertyIfExists((EntityId)(-987L))?.TextValue ?? file.Title;
            record.UpdateTitle(AppUtilities.StripKnownSuffix(title.Trim()));

            // Property -991 likewise overrides FileName before BuildFileName combines it with the
            // resolved string.
            var fileName = file.GetPropertyIfExists((EntityId)(-991L))?.TextValue ?? file.FileName;
            fileName = AppUtilities.BuildFileName(fileName, StringResolver.Resolve(539621166));
            record.UpdateFileName(fileName);

            // When includeBoxFile is false, the record still receives an explicit null box file.
            var boxFile = includeBoxFile ? CreateBoxCadFile(file, record) : null;
            record.UpdateBoxCadFile(boxFile);

            records.Add(record);
        }

        return records;
    }

    public static List<WebFileUpload> ConvertToBoxFiles(List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File> files, List<CadFile> cadFiles, List<ExportOptionsData> exportOptions, bool visible, bool includeBoxFile)
    {
        var uploads = new List<WebFileUpload>();

        foreach (var file in files)
        {
            CheckHelpers.CheckWithReport(file.IsModel(), StringResolver.Resolve(539621155));

            var upload = new WebFileUpload(file);

            var label = CadProgramProperty.GetDisplayValue(file);
            upload.SetLabel(label);
            upload.SetLocked(file.RoomsExport.Key);

            var id = CadProgramProperty.GetEntryId(file);
            upload.UpdateRemarks(id);
            // A null exportOptions list or no matching Guid leaves options null, so
            // UpdateFileRevision is not called at all for that upload.
            var options = exportOptions?.Find(on => on.Guid == id);
            if (options != null)
            {
                // A folder path that is not an integer logs a warning, and revision 0 is still
                // applied below, since TryParse yields 0 on failure.
                if (!int.TryParse(options.GetFolderPath(), out int revision))
                {
                    FileLogger.Warn(StringResolver.Resolve(539621193), null);
                }

                upload.UpdateFileRevision(revision);
            }

            // Model uploads always get an empty title, unlike drawings, which take theirs from
            // properties.
            upload.UpdateTitle(string.Empty);

            var fileName = file.GetPropertyIfExists((EntityId)(-991L))?.TextValue ?? file.FileName;
            fileName = AppUtilities.BuildFileName(fileName, StringResolver.Resolve(539621799));
            upload.UpdateFileName(fileName);

            var boxFile = includeBoxFile ? CreateBoxCadFile(file, upload) : null;
            upload.UpdateBoxCadFile(boxFile);

            uploads.Add(upload);

            upload.SetVisible(visible);
        }

        return uploads;
    }

    private static BoxCADFile CreateBoxCadFile(Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File file, PluginFileBase pluginFile)
    {
        // A status that is empty or does not parse as a EntityId leaves SelectedStatusID null
        // rather than failing.
        var status = StatusDropdownItem.GetSelectedValue(file);
        EntityId? statusId = null;
        if (!string.IsNullOrEmpty(status))
        {
            if (EntityId.TryParse(status, out EntityId parsed))
            {
                statusId = parsed;
            }
        }

        var boxFile = new BoxCADFile
        {
            FolderID = file.BoxData.FolderId,
            Name = pluginFile.FileName,
            ExistingBoxName = file.BoxData.BoxName,
            ExternalID = file.BoxData.DrawingExternalId,
            MasterID = file.BoxData.MasterId,
            Version = file.BoxData.Version,
            Path = file.BoxData.Path,
        };
        // Both Model and IFC asset types count as model files.
        boxFile.ModelFile = file.FileAssetType == DocumentKind.Model || file.FileAssetType == DocumentKind.IFC;
        // Only properties that carry an upload definition id are converted to box properties.
        boxFile.Properties = file.Properties.Where(p => PropertyExtensions.HasUploadDefinitionId(p)).Select(p => Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_Property.ToBoxCADProperty(p)).ToList();
        boxFile.SelectedStatusID = statusId;
        // The status-code requirement and the asset type name are always cleared, whatever the
        // file holds.
        boxFile.StatusCodeRequired = false;
        boxFile.AssetTypeName = null;
        return boxFile;
    }
}
