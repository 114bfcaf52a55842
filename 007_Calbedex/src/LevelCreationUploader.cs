/*
 * Backs a web view for choosing which levels, held as ModelFile entries with elevations, are
 * exported. GetValueSource sets up the window and registers a command module bound to this
 * instance. GetLevelCreations builds the rows the view shows and flags rows that clash with
 * existing project levels or with each other. ValidateLevels reports conflicts among the rows
 * chosen for export. ApplySelection and DeselectAll change export flags, then
 * StoreSelectionInModels writes each affected model's chosen levels back into its file and
 * notifies the controller.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;

using Calbedex.Plugins.Core.Upload.RPC.Models;
using Calbedex.Plugins.Core.Upload.RPC.Commands;

internal sealed partial class LevelCreationUploader : IValueSourceProvider
{
    readonly UploadControllerBase controller;
    /// <summary>
    /// GUIDs of the source models this view is limited to; an empty list means no limit, because
    /// GetLevelCreations tests Count &gt; 0 first.
    /// </summary>
    readonly List<string> modelGuids;

    public LevelCreationUploader(
        UploadControllerBase controller,
        List<string> models) 
    {
        this.controller = controller;
        modelGuids = models;
    }

    public WebViewOptions GetValueSource()
    {
        WebViewOptions pm = new WebViewOptions();

        pm.SetTitle(ResourceStringLoader.LookupString(1372554034));
        pm.SetWidth(600);
        pm.SetMinWidth(500);
        pm.SetHeight(1000);
        pm.SetMinHeight(600);
        pm.SetParentHandle(controller.GetHandle());

        // Command module the web page can call; it is given this instance.
        List<CommandModule> rpcCommands = new List<CommandModule>()
        { 
             new LevelCreationServiceCommands(this)
        };
        string url = controller.GetTitle() + ResourceStringLoader.LookupString(1372529356);

        // The joined string goes through Uri, so a malformed address throws UriFormatException
        // here instead of reaching the view.
        pm.SetUrl(new Uri(string.Join(ResourceStringLoader.LookupString(1372536304), 
            new[] { url, ResourceStringLoader.LookupString(1372554022) })).ToString());
        pm.SetCommands(rpcCommands);

        // Called after SetCommands, with the list passed by ref so the controller may add to it.
        controller.AddCommands(ref rpcCommands);
        return pm;
    }

    public List<PluginWeb_LevelCreation> GetLevelCreations()
    {
        // Holds every model file, chosen or not; the filtered list below is used only to find
        // elevation clashes with chosen levels.
        List<ModelFile> crsForExport = GetModelFiles(controller.GetSession2());
        List<ModelFile> crsForExportWithoutHidden =
            crsForExport.Where(crToExport => crToExport.IsChosenForExport()).ToList();

        // Existing project levels; their GetScale value is compared with model elevations and
        // their GetName with model names.
        List<TitleBlock> existingLevels = ReportHelpers.BuildUploadResult(
            controller.GetSession().GetProject().GetLevels(),
            controller.GetSession2()).GetTitleBlocks();

        List<PluginWeb_LevelCreation> result = new List<PluginWeb_LevelCreation>();

        foreach (ModelFile crToExport in crsForExport)
        {
            // Each row starts enabled and not existing; the checks below may disable it or mark it
            // existing.
            PluginWeb_LevelCreation doc = new PluginWeb_LevelCreation
            {
                Elevation = crToExport.GetElevation(),
                Name = crToExport.Name,
                Guid = crToExport.Guid,
                SourceModelFileName = crToExport.GetSourceModelFileName(),
                SourceGuids = crToExport.SourceGuids,
                IsChosenForExport = crToExport.IsChosenForExport(),
                IsEnabled = true,
                IsExisting = false
            };

            // An existing level at nearly the same elevation disables the row; if the name and
            // elevation also match, the row is that level itself, so it is marked existing and
            // unchosen and the search stops.
            foreach (TitleBlock levelObj in existingLevels)
            {
                // Existing levels with no value cannot be compared and are skipped.
                if (!levelObj.GetScale().HasValue)
                    continue;

                if (ReportHelpers.ValuesAreClose(crToExport.GetElevation(), 
                    levelObj.GetScale().Value))
                {
                    doc.IsEnabled = false;

                    if (ReportHelpers.KeysAndValuesMatch(
                        crToExport.Name, crToExport.GetElevation(),
                        levelObj.GetName(), levelObj.GetScale().Value))
                    {
                        doc.IsExisting = true;
                        doc.IsChosenForExport = false;
                        break;
                    }
                }
            }

            // With a model filter set, a row from another model that is not existing is dropped
            // when unchosen and kept but disabled when chosen. Example: modelGuids = [A]; a chosen
            // row from model B is shown disabled, and an unchosen one is left out.
            if (modelGuids.Count > 0 &&
                !modelGuids.Contains(crToExport.SourceGuids.FirstOrDefault()) &&
                !doc.IsExisting)
            {
                if (doc.IsChosenForExport == false)
                    continue;

                doc.IsEnabled = false;
            }

            // Another chosen level at a close elevation disables this row. Only chosen levels are
            // compared, so two unchosen levels at the same height both stay enabled.
            foreach (ModelFile levelToExport in crsForExportWithoutHidden)
            {
                if (levelToExport.Guid != crToExport.Guid &&
                    ReportHelpers.ValuesAreClose(crToExport.GetElevation(), levelToExport.GetElevation()))
                {
                    doc.IsEnabled = false;

                    break;
                }
            }

            result.Add(doc);
        }

        // Existing levels with a value that match no row by name and elevation are added as
        // existing, unchosen, disabled rows with empty source fields.
        foreach (TitleBlock levelInWebExcluded in existingLevels)
        {
            if (levelInWebExcluded.GetScale() == null)
                continue;

            if (!result.Any(element =>
                ReportHelpers.KeysAndValuesMatch(
                    element.Name, element.Elevation,
                    levelInWebExcluded.GetName(), levelInWebExcluded.GetScale().Value)
            ))
            {
                PluginWeb_LevelCreation levelToAdd = new PluginWeb_LevelCreation
                {
                    Elevation = levelInWebExcluded.GetScale().Value,
                    Name = levelInWebExcluded.GetName(),
                    Guid = levelInWebExcluded.GetCode(),
                    IsChosenForExport = false,
                    IsEnabled = false,
                    IsExisting = true,
                    SourceGuids = new List<string> { string.Empty },
                    SourceModelFileName = string.Empty,
                };

                result.Add(levelToAdd);
            }
        }

        return result;
    }

    /// <summary>
    /// Checks the levels chosen for export against existing levels and against each other.
    /// </summary>
    /// <param name="levelsFromBridge"></param>
    /// <returns>True if no conflicts were found, False otherwise.</returns>
    public bool ValidateLevels(List<PluginWeb_LevelCreation> levelsFromBridge)
    {
        StringBuilder messageWhole = new StringBuilder();

        List<TitleBlock> expectedLevels = 
                ReportHelpers.BuildUploadResult(
                    controller.GetSession().GetProject().GetLevels(),
                    controller.GetSession2()).GetTitleBlocks();

        // Levels already checked, so each new level is compared with the ones before it.
        var levelsInContext = new List<KeyValuePair<string, double>>();

        // Only new, enabled and chosen rows are validated.
        foreach (var levelBridge in levelsFromBridge.Where(levelBridge =>
            !levelBridge.IsExisting && levelBridge.IsEnabled && levelBridge.IsChosenForExport))
        {
            var currentLevel = new KeyValuePair<string, double>(levelBridge.Name, levelBridge.Elevation);

            // Appends to messageWhole any conflict with existing project levels, then any conflict
            // with the levels checked earlier.
            ReportHelpers.AppendEntryReport(currentLevel, expectedLevels, messageWhole);
            ReportHelpers.AppendPairReport(currentLevel, levelsInContext, messageWhole);

            levelsInContext.Add(new KeyValuePair<string, double>(levelBridge.Name, levelBridge.Elevation));
        }
        
        // Any text in messageWhole means a conflict was found, so it is shown as one warning and
        // the method returns false.
        if (messageWhole.Length > 0)
        {
            controller.GetBridge().Notify(messageWhole.ToString(), MessageNotifier.NotificationLevel.warning, 10 * 1000);
            return false;
        }

        return true;
    }

    public void ApplySelection(List<PluginWeb_LevelCreation> levelsFromBridge)
    {
        List<ModelFile> crs = GetModelFiles(controller.GetSession2());
        HashSet<string> affectedModels = new HashSet<string>();

        foreach (PluginWeb_LevelCreation levelInBridge in levelsFromBridge)
        {
            // A row matches a model file by Guid and by first source GUID; rows with no match are
            // ignored.
            ModelFile cr = crs.Find(currentCR =>
                currentCR.Guid == levelInBridge.Guid &&
                currentCR.SourceGuids.FirstOrDefault() == levelInBridge.SourceGuids.FirstOrDefault()
            );

            // Only changed flags are applied, and each affected model's GUID is collected once in
            // the set so each model is written once.
            if (cr != null && levelInBridge.IsChosenForExport != cr.IsChosenForExport())
            {
                cr.SetChosenForExport(levelInBridge.IsChosenForExport);
                affectedModels.Add(cr.SourceGuids.FirstOrDefault());
            }
        }

        StoreSelectionInModels(affectedModels);
    }

    /// <summary>
    /// This method sets all crs only for export to false.
    /// </summary>
    public bool DeselectAll()
    {
        List<ModelFile> crs = GetModelFiles(controller.GetSession2());
        HashSet<string> modelsBasedFromSettingsDesiredExport = new HashSet<string>();

        // Clears every chosen flag and collects the models that had one; the method always returns
        // true.
        foreach (ModelFile cr in crs)
        {
            if (!cr.IsChosenForExport())
                continue;

            cr.SetChosenForExport(false);
            modelsBasedFromSettingsDesiredExport.Add(cr.SourceGuids.FirstOrDefault());
        }

        StoreSelectionInModels(modelsBasedFromSettingsDesiredExport);
        Logger.LogDebug(ResourceStringLoader.LookupString(1372553987), null);

        return true;
    }

    /// <summary>
    /// For each model GUID, finds the session's model file with that native GUID, writes that
    /// model's chosen levels through a property handler, and then notifies the controller once with
    /// every file that was written.
    /// </summary>
    private void StoreSelectionInModels(HashSet<string> solo)
    {
        List<PluginWeb_File> soloNativeToExport = new List<PluginWeb_File>();
        // Read after the flags change, so the written strings reflect the new selection.
        List<ModelFile> crsForExport = GetModelFiles(controller.GetSession2());

        foreach (string nativeGuidOfModel in solo)
        {
            string error = string.Empty;

            PluginWeb_File soloNative = controller.GetSession2().Files.Find(
                (fl) => fl.IsModel() && nativeGuidOfModel == fl.NativeFileGuid);

            // GUIDs with no matching model file in the session are skipped.
            if (soloNative == null)
                continue;

            // The handler is chosen by its definition id.
            PluginPropertyHandler soloApi = controller.GetSession2().FindHandler(handler => handler.GetDefinitionId() == -986L);

            // The string covers all chosen levels of this model, not only the ones that changed.
            string pluginStringForSettingIntoFile = FormatLevelsOfModel(crsForExport, nativeGuidOfModel);
            bool result = soloApi.ApplyToFile(controller, soloNative, pluginStringForSettingIntoFile, ref error);

            if (result)
                soloNativeToExport.Add(soloNative);

            // The error is logged whenever it is set, whether or not the write reported success.
            if (!string.IsNullOrEmpty(error))
                Logger.LogWarning(ResourceStringLoader.LookupString(1372553942) + soloNative.FileName + ResourceStringLoader.LookupString(1372553874) + soloNative.NativeFileGuid + ResourceStringLoader.LookupString(1372553856) + error, null);
        }

        if (soloNativeToExport.Any())
        {
            Logger.LogDebug(string.Format(ResourceStringLoader.LookupString(1372553847), soloNativeToExport.Count), null);

            controller.NotifyFilesChanged(soloNativeToExport);
        }
    }

    /// <summary>
    /// Formats each chosen level of the model from its name and its elevation rounded to two
    /// decimals (for example 3.14159 becomes 3.14), then joins them with a separator; it returns an
    /// empty string when no level is chosen.
    /// </summary>
    private static string FormatLevelsOfModel(List<ModelFile> crs, string nativeGuidOfModel)
    {
        var crsForModel = crs.Where(cr => cr.SourceGuids.FirstOrDefault() == nativeGuidOfModel).ToList();
        var toExportCrsForModel = crsForModel.Where(cr => cr.IsChosenForExport()).ToList();

        IEnumerable<string> levelFormatted = toExportCrsForModel
            .Select(cr => string.Format(ResourceStringLoader.LookupString(1372554076), cr.Name, Math.Round(cr.GetElevation(), 2)));

        return string.Join(ResourceStringLoader.LookupString(1372553798), levelFormatted);
    }
}
