/*
 * Turns drawing and CAD files into upload entries for one building node. BuildFileList sends box
 * files flagged ModelFile to the CAD path and the rest to the drawing path. Each path maps every
 * input file, stamps it with the node's building identity, and enriches it from the first matching
 * project file or upload model and from the matching box file. With IFC export enabled in the
 * plugin config, every CAD entry is followed by a derived IFC entry that points back to it through
 * ParentGuid.
 */
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class BoxFileListBuilder
{
    /// <summary>
    /// Supplies BuildingName and Id to every entry, and the Guid-to-master-id map for CAD files.
    /// </summary>
    private readonly ContentNode _contentNode;
    private readonly UploadManifest _manifest;

    public BoxFileListBuilder(ContentNode contentNode, UploadManifest manifest)
    {
        _contentNode = contentNode;
        _manifest = manifest;
    }

    /// <summary>
    /// Create the list of files to upload
    /// </summary>
    public List<PluginWeb_File> BuildFileList(
        List<DrawingFile> drawingFiles,
        List<CadFile> cadFiles,
        List<CAD_BoxFile> modelLayerBoxFiles,
        List<ProjectFileItem> projectFiles,
        List<FileUploadModel> uploadModels)
    {
        // Drawing entries come before CAD entries; with no files of either kind the result is
        // empty.
        var exportModels = new List<PluginWeb_File>();
        if (drawingFiles.Count > 0)
        {
            List<PluginWeb_File> drawingResults = CreateDrawingFiles(
                drawingFiles,
                modelLayerBoxFiles.Where(x => !x.ModelFile).ToList(),
                _contentNode,
                projectFiles);
            exportModels.AddRange(drawingResults);
        }

        if (cadFiles.Count > 0)
        {
            List<PluginWeb_File> cadResults = CreateCadFiles(
                cadFiles,
                modelLayerBoxFiles.Where(x => x.ModelFile).ToList(),
                _contentNode,
                uploadModels);
            exportModels.AddRange(cadResults);
        }
        return exportModels;
    }

    private List<PluginWeb_File> CreateDrawingFiles(
        List<DrawingFile> drawingFiles,
        List<CAD_BoxFile> boxFiles,
        ContentNode node,
        List<ProjectFileItem> projectFiles)
    {
        var mapper = new PluginWebFileMapper();
        var exportModels = new List<PluginWeb_File>();
        foreach (DrawingFile drawingFile in drawingFiles)
        {
            PluginWeb_File webFile = mapper.GetFile(drawingFile);
            // The same id goes into BoxData and is the key for finding the box file below, so both
            // depend on Guid and BuildingName alike.
            string externalId = PluginWeb_File.GenerateDrawingExternalId(drawingFile.Guid, node.BuildingName);
            webFile.BoxData.DrawingExternalId = externalId;
            webFile.BuildingModelExternalId = node.BuildingName;
            webFile.BuildingModelId = node.Id;

            // Project files are matched by a prefix equal to the drawing Guid; if several match,
            // only the first is applied.
            ProjectFileItem projectFile = projectFiles.FirstOrDefault(x => x.GetPrefix() == drawingFile.Guid);
            if (projectFile != null)
            {
                mapper.SetFile(webFile, projectFile);
            }

            // find matching box model
            CAD_BoxFile matchedBoxFile = boxFiles.Find(x => x.ExternalID == externalId);
            if (matchedBoxFile != null)
            {
                mapper.SetBoxFile(webFile, matchedBoxFile);
            }
            exportModels.Add(webFile);
        }
        return exportModels;
    }

    private List<PluginWeb_File> CreateCadFiles(
        List<CadFile> cadFiles,
        List<CAD_BoxFile> boxFiles,
        ContentNode node,
        List<FileUploadModel> uploadModels)
    {
        var exportModels = new List<PluginWeb_File>();
        if (cadFiles.Count <= 0)
        {
            return exportModels;
        }

        var boxFileMapper = new BoxFileMapper();
        var webFileMapper = new WebFileMapper();
        // Read once per call, before the loop.
        bool enableIfcExport = PluginConfigCache.GetBool(PluginConfigKey.EnableIFCExport);
        foreach (CadFile cadFile in cadFiles)
        {
            PluginWeb_File webFile = boxFileMapper.GetFile(cadFile);
            // Added before it is filled in; the setters below change the same object, so the list
            // sees their changes.
            exportModels.Add(webFile);
            webFile.BuildingModelExternalId = node.BuildingName;
            webFile.BuildingModelId = node.Id;

            // Matched on NativeFileGuid as set by GetFile, so the mapper must fill it for the
            // upload model to be found.
            FileUploadModel uploadModel = uploadModels.FirstOrDefault(x => x.GetPrefix() == webFile.NativeFileGuid);
            if (uploadModel != null)
            {
                boxFileMapper.SetFile(webFile, uploadModel);
            }

            if (node.GetMasterIds() != null)
            {
                EntityId? masterId;
                // A Guid missing from the map leaves masterId null, and then no box file matches.
                node.GetMasterIds().TryGetValue(cadFile.Guid, out masterId);
                // Ids are compared as long? values; the null check keeps a Guid without a master
                // id from matching a box file whose MasterID is also null.
                CAD_BoxFile matchedBoxFile = boxFiles.Find(x => masterId != null && (long?)x.MasterID == (long?)masterId);
                if (matchedBoxFile != null)
                {
                    boxFileMapper.SetBoxFile(webFile, matchedBoxFile);
                }
            }

            // Each CAD file then yields two entries in a row, native then IFC, so two CAD files
            // give four entries.
            if (enableIfcExport)
            {
                PluginWeb_File ifcFile = webFileMapper.GetFile(cadFile);
                if (uploadModel != null)
                {
                    webFileMapper.SetFile(ifcFile, uploadModel);
                    EntityId? resolvedMasterId = null;
                    // The null-conditional call skips the lookup when there is no master map,
                    // leaving resolvedMasterId null so no box file matches.
                    node.GetMasterIds()?.TryGetValue(cadFile.Guid, out resolvedMasterId);
                    CAD_BoxFile resolvedBoxFile = boxFiles.Find(x => resolvedMasterId != null && (long?)x.MasterID == (long?)resolvedMasterId);
                    if (resolvedBoxFile != null)
                    {
                        webFileMapper.SetBoxFile(ifcFile, resolvedBoxFile);
                    }
                }
                // IFC settings from the manifest apply even when no upload model was found.
                webFileMapper.MapIfcConfiguration(ifcFile, _manifest);
                ifcFile.ParentGuid = webFile.NativeFileGuid;
                exportModels.Add(ifcFile);
            }
        }
        return exportModels;
    }
}
