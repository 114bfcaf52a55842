/*
 * Turns drawing and model file lists into upload file records, filling in matching web data and
 * box-file data. Build sends drawing items to MapIfcFiles with the box files whose ModelFile flag
 * is false. It sends model items to MapRevitFiles with the box files whose flag is true, and puts
 * the drawing results first. Both mappers stamp each record with the building model's ids and then
 * apply any web element matched by guid. When the IFC export setting is on, each model item also
 * yields a second export record linked to its native record.
 */
using Autodesk.Revit.DB;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.RPC._DataContracts;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

internal sealed class PluginFileBuilder
{

    /// <summary>
    /// Supplies buildingModelId and luid, which are stamped onto every record built here.
    /// </summary>
    private readonly BuildingIds buildingModel;
    /// <summary>
    /// Read only when export records are created for model items.
    /// </summary>
    private readonly ExportConfig exportConfig;

    public PluginFileBuilder(BuildingIds model, ExportConfig config)
    {
        buildingModel = model;
        exportConfig = config;
    }

    /// <summary>
    /// ifcFileItems and revitFileItems must be non-null, because Count is read on both. An empty
    /// list skips its mapper entirely, so the matching web-element list is never touched in that
    /// case.
    /// </summary>
    public List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File> Build(List<DrawingInfo> ifcFileItems, List<CadFileSource> revitFileItems, List<CAD_BoxFile> boxFiles, List<EntryGroup> webIfcElements, List<BimModelInfo> webRevitElements)
    {
        var pluginWebFiles = new List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File>();

        if (ifcFileItems.Count > 0)
        {
            var cad_nativeDrawingFiles = boxFiles.Where(boxItem_0 => !boxItem_0.ModelFile).ToList();
            var pluginWebIfcFiles = MapIfcFiles(ifcFileItems, cad_nativeDrawingFiles, this.buildingModel, webIfcElements);
            pluginWebFiles.AddRange(pluginWebIfcFiles);
        }

        if (revitFileItems.Count > 0)
        {
            var pluginWebFiles_revit = MapRevitFiles(revitFileItems, boxFiles.Where(boxItem_0 => boxItem_0.ModelFile).ToList(), this.buildingModel, webRevitElements);
            pluginWebFiles.AddRange(pluginWebFiles_revit);
        }

        return pluginWebFiles;
    }

    private List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File> MapIfcFiles(List<DrawingInfo> ifcFileItems, List<CAD_BoxFile> cad_ModelFiles, BuildingIds model, List<EntryGroup> webIfcElements)
    {
        var conversionHelper = new WebFileFactory();
        var pluginIfcFiles = new List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File>();

        foreach (var item in ifcFileItems)
        {
            var pluginIfcFile = conversionHelper.ReadFile(item);

            // This id, derived from the item guid and the building model id, is stored on the
            // record and also serves as the ExternalID key for finding the box file below.
            var drawingExternalId = Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File.GenerateDrawingExternalId(item.Guid, model.buildingModelId);

            pluginIfcFile.BoxData.DrawingExternalId = drawingExternalId;
            pluginIfcFile.BuildingModelExternalId = model.buildingModelId;
            pluginIfcFile.BuildingModelId = model.luid;

            // Only the first web element with the same guid is applied; with no match the record
            // keeps only what ReadFile produced.
            var foundWebElement = webIfcElements.FirstOrDefault(_ => _.GetGuid() == item.Guid);
            if (foundWebElement != null)
                conversionHelper.WriteFile(pluginIfcFile, foundWebElement);

            var foundNet = cad_ModelFiles.Find(_ => _.ExternalID == drawingExternalId);
            if (foundNet != null)
                conversionHelper.ConvertFile(pluginIfcFile, foundNet);

            pluginIfcFiles.Add(pluginIfcFile);
        }

        return pluginIfcFiles;
    }

    private List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File> MapRevitFiles(List<CadFileSource> revitFileItems, List<CAD_BoxFile> cad_ModelFiles, BuildingIds model, List<BimModelInfo> webRevitElements)
    {
        var pluginRevitFiles = new List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File>();

        // Returns an empty list for no items, without creating the helpers or reading the setting.
        if (revitFileItems.Count <= 0)
            return pluginRevitFiles;

        var conversionHelper = new DocumentWebFileFactory();
        var pluginWebConvert = new PluginFileMapper();
        // The setting is read once per call, so every item in the batch follows the same choice.
        var ifcExportSettingsEnabled = PluginSettings.GetValue(Calbedex.Plugins.Core.Config.PluginConfigKey.EnableIFCExport);

        foreach (var revitItem in revitFileItems)
        {

            var pluginRevitFile = conversionHelper.ReadFile(revitItem);
            // Adding the native record first keeps it directly ahead of its export record in the
            // result.
            pluginRevitFiles.Add(pluginRevitFile);

            pluginRevitFile.BuildingModelExternalId = model.buildingModelId;
            pluginRevitFile.BuildingModelId = model.luid;

            // The web element is matched on the record's NativeFileGuid, not on the item's Guid as
            // in the drawing path.
            var foundElement = webRevitElements.FirstOrDefault(_ => _.GetGuid() == pluginRevitFile.NativeFileGuid);
            if (foundElement != null)
                conversionHelper.WriteFile(pluginRevitFile, foundElement);

            // Without a view id map no box file is linked, nor when the map has no entry for the guid.
            CAD_BoxFile foundNet = null;
            if (model.GetViewNativeIds() != null)
            {
                model.GetViewNativeIds().TryGetValue(revitItem.Guid, out var viewNativeId);

                // A box file matches when its MasterID equals the looked-up view id, with both
                // compared as nullable longs.
                foundNet = cad_ModelFiles.Find(nativeItem_0 => viewNativeId != null && (long?)nativeItem_0.MasterID == (long?)viewNativeId);
                if (foundNet != null)
                    conversionHelper.ConvertFile(pluginRevitFile, foundNet);
            }

            // The export record is built by a separate mapper. Web data and box data reach it only
            // when a web element matched, while the export configuration is applied in every case.
            if (ifcExportSettingsEnabled)
            {
                var item = pluginWebConvert.ReadFile(revitItem);
                if (foundElement != null)
                {
                    pluginWebConvert.WriteFile(item, foundElement);

                    // The box file found for the native record above.
                    if (foundNet != null)
                        pluginWebConvert.ConvertFile(item, foundNet);
                }

                // The export configuration is applied to the export record.
                pluginWebConvert.SetIfcConfiguration(item, exportConfig);

                // Links the export record to its native record. With two items and the setting on,
                // the result is native1, export1, native2, export2.
                item.ParentGuid = pluginRevitFile.NativeFileGuid;

                pluginRevitFiles.Add(item);
            }
        }

        return pluginRevitFiles;
    }
}
