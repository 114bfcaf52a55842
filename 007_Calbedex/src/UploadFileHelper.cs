/*
 * Provides a data-card button and helpers around it. A click builds a LevelCreationUploader, sends
 * its options through the controller's factory and attaches the returned session. ValidateFiles
 * invokes the button's command id when no file has a changed version, notes exist and the level
 * mapping has neither scaled levels nor elevation mappings. CollectModelFiles turns export-chosen
 * sorted levels that are tied to pending model files into Model annotations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using Calbedex.Plugins.Core.Lib;

internal sealed class UploadFileHelper : ICustomButtonProvider
{
    public void HandleButtonClick(UploadControllerBase controller, List<string> fileIds)
    {
        var uploader = new LevelCreationUploader(controller, fileIds);
        WebViewOptions options = uploader.GetValueSource();
        // SendCommands has to run before Attach, because Attach takes the session it returns.
        IClientSession session = controller.GetFactory().SendCommands<WebViewOptions>(options);
        controller.GetFactory().Attach(session);
    }

    public Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_CustomButton GetCustomButton()
    {
        Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_CustomButton button = new Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_CustomButton() {
            Id = ResourceStringLoader.LookupString(1372578188),
            Icon = ResourceStringLoader.LookupString(1372578144),
            Name = MessageFactory.tds.ToLocalizedText(),
            Placement = ButtonPlacement.DataCard,
            SortPriority = 1
        };
        return button;
    }

    public static void ValidateFiles(UploadControllerBase controller)
    {
        var allFiles = controller.GetSession2().AllFiles;
        Predicate<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File> isVersionChanged = (Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File x) => x.BoxData.Version != ResourceStringLoader.LookupString(1372567533);
        // Any file whose BoxData.Version differs from the looked-up string stops the check.
        if (allFiles.Exists(isVersionChanged))
        {
            return;
        }
        if (EnumHelpers.IsNullOrEmpty<LevelInfo2>(controller.GetUploadModel().GetNotes()))
        {
            return;
        }
        LevelMappingItem mapping = controller.GetSession().GetServiceHub().GetApi().GetLevelMapping(controller.GetSession2().Session.BytesTotal, null);
        // A null mapping or a null level list counts as no scale, so a missing mapping lets the
        // command run.
        var hasScale = mapping?.GetLevels()?.Any(block => block.GetScale().HasValue) ?? false;
        var hasMeasurements = mapping?.GetElevationMappings()?.Any() ?? false;
        if (hasScale || hasMeasurements)
        {
            return;
        }
        // Reached only when all three checks pass; the command gets an empty id list.
        controller.InvokeCommand(ResourceStringLoader.LookupString(1372578188), new List<string>());
    }

    /// <summary>
    /// idMap is assigned before the early return, so it is never null. Records stay unique per
    /// Guid, but idMap gets an entry for every accepted source file, so several GetLevelId() keys can
    /// point at one Guid. A repeated key keeps the last Guid.
    /// </summary>
    public static List<Annotation> CollectModelFiles(UploadController controller, ExportReport2 report, out Dictionary<long, string> idMap)
    {
        var sourceFiles = LevelCreationUploader.GetSortedLevels(controller);
        var records = new List<Annotation> ();
        idMap = new Dictionary<long, string>();
        if (!sourceFiles.Any())
        {
            return records;
        }
        var pendingFiles = controller.PendingFiles;
        // Only pending files whose IsModel() is true can link a source level.
        var modelFiles = pendingFiles.Where((Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File x) => { Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File file = x;
            return file.IsModel();
        }).ToList();
        foreach (var sourceFile in sourceFiles)
        {
            // Skips files that fail GetIsChosenForExport() and files whose first uti entry matches no pending model
            // file's NativeFileGuid.
            if (!sourceFile.GetIsChosenForExport() || modelFiles.All(x => x.NativeFileGuid != sourceFile.uti.FirstOrDefault()))
            {
                continue;
            }
            // Exists scans the list, so this check is linear in the records already added.
            if (!records.Exists(x => x.GetExternalId() == sourceFile.Guid))
            {
                var record = new Annotation();
                record.SetExternalId(sourceFile.Guid);
                record.SetName(sourceFile.Name);
                record.SetElevation(sourceFile.GetElevation());
                // Every record is flagged as having 3D and typed Model.
                record.SetHasThreeD(true);
                record.SetUserType(LevelKind.Model);
                records.Add(record);
            }
            idMap[sourceFile.GetLevelId()] = sourceFile.Guid;
        }
        return records;
    }
}
