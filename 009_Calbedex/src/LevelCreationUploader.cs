using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Calbedex.Plugins.Core.Upload.RPC.Commands;
using Calbedex.Plugins.Core.Upload.RPC.Models;

/// <summary>
/// Builds the level creation data for the web page and stores the levels chosen there.
/// </summary>
internal sealed partial class LevelCreationUploader : IUserSessionProvider
{
    private readonly UploadPluginBase _pluginContext;
    private readonly List<string> _chosenLevelGuids;

    public LevelCreationUploader(UploadPluginBase pluginContext, List<string> chosenLevelGuids)
    {
        this._pluginContext = pluginContext;
        this._chosenLevelGuids = chosenLevelGuids;
    }

    public RenderOptions GetRenderOptions()
    {
        RenderOptions nbLevelsRPCHandler = new RenderOptions();
        nbLevelsRPCHandler.SetName(StringTable.kjf(1874097466));
        nbLevelsRPCHandler.SetWidth(600);
        nbLevelsRPCHandler.SetLeft(1000);
        nbLevelsRPCHandler.SetHeight(500);
        nbLevelsRPCHandler.SetTop(600);
        nbLevelsRPCHandler.SetHandle(this._pluginContext.GetWindowHandle());

        string urlRoot = this._pluginContext.GetSessionId() + StringTable.kjf(1874121952);

        List<PluginCommands> commands = new List<PluginCommands>();
        commands.Add(new LevelCreationServiceCommands(this)); // For changing levels' properities and selection.

        string urlPrefixBindings = string.Join("/", new[] { urlRoot, @"static/dist/nanobind/" });
        nbLevelsRPCHandler.SetDescription(new Uri(urlPrefixBindings).ToString());
        nbLevelsRPCHandler.SetLayers(commands);
        this._pluginContext.AddCommands(ref commands);

        return nbLevelsRPCHandler;
    }

    #region User actions

    /// <summary>
    /// Gets the levels available for creation.
    /// </summary>
    /// <returns>Levels.</returns>
    public List<PluginWeb_LevelCreation> BuildLevelCreations()
    {
        List<PluginWeb_LevelCreation> levelCreationList = new List<PluginWeb_LevelCreation>();

        List<ElementProperty> existingExportGroups = GetSortedLevels(this._pluginContext.UploadModel());
        List<ElementProperty> markerElevationLevels = existingExportGroups.Where(s => s.GetIsChosenForExport()).ToList();

        List<TaskRecord> newLevelGroups;

        // The last scan's level records; used both to flag clashes with existing levels and to
        // append scanned levels missing from the list.
        newLevelGroups = ComparisonHelpers.LoadUploadModel(this._pluginContext.GetSession().GetToolbar().GetDocument(), this._pluginContext.UploadModel()).GetPrimaryItems();

        foreach (var matchedLevel in existingExportGroups)
        {
            var levelCreationData = new PluginWeb_LevelCreation
            {
                Elevation = matchedLevel.GetElevation(),
                Name = matchedLevel.Name,
                Guid = matchedLevel.Guid,
                SourceModelFileName = matchedLevel.GetLabel(),
                SourceGuids = matchedLevel.Tags,
                IsChosenForExport = matchedLevel.GetIsChosenForExport(),
                IsEnabled = true,
                IsExisting = false
            };

            // A scanned level at the same elevation disables the entry; if its name also matches,
            // the entry is treated as existing, unchosen, and the search stops.
            foreach (TaskRecord newLevel in newLevelGroups)
            {
                // Check for new levels with the same elevation
                if (ComparisonHelpers.IsWithinTolerance(matchedLevel.GetElevation(), newLevel.GetAmount().Value))
                {
                    levelCreationData.IsEnabled = false;
                    // Check if a level with the same elevation and name was matched
                    if (ComparisonHelpers.MatchesKeyAndValue(matchedLevel.Name, matchedLevel.GetElevation(), newLevel.GetTitle(), newLevel.GetAmount().Value))
                    {
                        levelCreationData.IsExisting = true;
                        levelCreationData.IsChosenForExport = false;
                        break;
                    }
                }
            }

            // If the available level is not in current selection, skip it unless it is chosen for export, then disable it
            if (this._chosenLevelGuids.Count > 0 && !this._chosenLevelGuids.Contains(matchedLevel.Tags.FirstOrDefault()) && !levelCreationData.IsExisting)
            {
                if (!levelCreationData.IsChosenForExport)
                {
                    continue;
                }
                levelCreationData.IsEnabled = false;
            }

            // Another chosen level at the same elevation (different Guid) disables this one, so
            // two chosen levels cannot share an elevation.
            foreach (ElementProperty levelGroup in markerElevationLevels)
            {
                if (levelGroup.Guid != matchedLevel.Guid && ComparisonHelpers.IsWithinTolerance(matchedLevel.GetElevation(), levelGroup.GetElevation()))
                {
                    levelCreationData.IsEnabled = false;
                    break;
                }
            }
            levelCreationList.Add(levelCreationData);
        }
        // Prepare selected new Revit Levels for the web to see all selected new model levels to create
        foreach (TaskRecord newLevel in newLevelGroups)
        {
            if (newLevel.GetAmount().HasValue
            && !levelCreationList.Any(e => ComparisonHelpers.MatchesKeyAndValue(e.Name, e.Elevation, newLevel.GetTitle(), newLevel.GetAmount().Value)))
            {
                levelCreationList.Add(new PluginWeb_LevelCreation()
                {
                    Elevation = newLevel.GetAmount().Value,
                    Name = newLevel.GetTitle(),
                    Guid = newLevel.GetCode(),
                    IsChosenForExport = false,
                    IsEnabled = false,
                    IsExisting = true,
                    SourceGuids = new List<string>() { string.Empty },
                    SourceModelFileName = string.Empty,
                });
            }
        }

        return levelCreationList;
    }

    /// <summary>
    ///  Checks the names and elevations of the levels chosen for creation
    /// </summary>
    /// <param name="matchedLevels"></param>
    /// <returns>True when no forbidden values were found.</returns>
    public bool ValidateLevelNames(List<PluginWeb_LevelCreation> matchedLevels)
    {
        StringBuilder forbiddenValues = new StringBuilder();
        List<KeyValuePair<string, double>> cachedLevelData = new List<KeyValuePair<string, double>>();
        List<TaskRecord> existingRevitLevels = ComparisonHelpers.LoadUploadModel(this._pluginContext.GetSession().GetToolbar().GetDocument(), this._pluginContext.UploadModel()).GetPrimaryItems();

        // Check for special characters and identical levels
        foreach (PluginWeb_LevelCreation levelCreationData in matchedLevels.Where(l => !l.IsExisting && l.IsEnabled && l.IsChosenForExport))
        {
            var newLevel = new KeyValuePair<string, double>(levelCreationData.Name, levelCreationData.Elevation);

            // Each level is compared against the scanned levels first, then against earlier levels
            // in this batch.
            ComparisonHelpers.AppendComparisons(newLevel, existingRevitLevels, forbiddenValues);
            // Cache matched level's name and elevation for evaluating identical ones.
            ComparisonHelpers.AppendPairComparisons(newLevel, cachedLevelData, forbiddenValues);
            // Added after the comparison so a level is never compared with itself; a duplicate is
            // reported once, when the second copy arrives.
            cachedLevelData.Add(new KeyValuePair<string, double>(levelCreationData.Name, levelCreationData.Elevation));
        }

        // Any text in the builder means at least one clash or forbidden value, which is shown to
        // the user as a warning for 10000 before returning false.
        if (forbiddenValues.Length <= 0)
        {
            return true;
        }

        this._pluginContext.MessageRouter().Notify(forbiddenValues.ToString(), MessageNotifier.MessageKind.warning, 10000);
        return false;
    }

    /// <summary>
    ///  Updates the export choice for all levels
    /// </summary>
    /// <param name="matchedLevels"></param>
    public void ApplyChosenState(List<PluginWeb_LevelCreation> matchedLevels)
    {
        List<ElementProperty> levels = GetSortedLevels(this._pluginContext.UploadModel());

        HashSet<string> uniqueIds = new HashSet<string>();
        foreach (var levelCreationData in matchedLevels)
        {
            var levelGuid = levelCreationData.SourceGuids?.FirstOrDefault();
            // A level is matched by both its Guid and the first source guid, since one Guid may
            // appear under more than one source.
            ElementProperty level = levels.Find(l => l.Guid == levelCreationData.Guid && l.Tags.FirstOrDefault() == levelGuid);
            // Only changed choices are collected, so unchanged levels do not trigger a file
            // update.
            if (level != null && levelCreationData.IsChosenForExport != level.GetIsChosenForExport())
            {
                level.SetIsChosenForExport(levelCreationData.IsChosenForExport);
                uniqueIds.Add(level.Tags.FirstOrDefault());
            }
        }
        // Called even with an empty set; then no files are sent.
        this.SetAutomaticallyChoosenLevelAndCategories(uniqueIds);
    }

    /// <summary>
    /// Deselects all levels chosen for export
    /// </summary>
    /// <returns>Always True.</returns>
    public bool ClearSelections()
    {
        List<ElementProperty> levels = GetSortedLevels(this._pluginContext.UploadModel());

        HashSet<string> uniqueIds = new HashSet<string>();
        foreach (ElementProperty level in levels)
        {
            // Only levels currently chosen are reset and collected for the file update.
            if (!level.GetIsChosenForExport())
            {
                continue;
            }

            level.SetIsChosenForExport(false);
            uniqueIds.Add(level.Tags.FirstOrDefault());
        }
        this.SetAutomaticallyChoosenLevelAndCategories(uniqueIds);

        FileLogger.Debug(@"'ProceedWithLevelCreationExport': Store selected levels to cache pipeline storage. Export and upload was started. Start waiting for overlay data sending", null);

        return true;
    }

    /// <summary>
    /// Automatically choose the another level-category psir, when model has save association from level to category -> user had not do this step
    /// </summary>
    /// <param name="levelGuids"></param>
    private void SetAutomaticallyChoosenLevelAndCategories(HashSet<string> levelGuids)
    {
        List<PluginWeb_File> mappedCategories = new List<PluginWeb_File>();
        List<ElementProperty> levels = GetSortedLevels(this._pluginContext.UploadModel());

        // Each guid is the first source guid of a changed level; guids without a matching model
        // export file are skipped.
        foreach (var levelGuid in levelGuids)
        {
            PluginWeb_File getFieldFile = this._pluginContext.UploadModel().Files.Find(
               m => m.IsModel() && levelGuid == m.NativeFileGuid);

            if (getFieldFile is null)
            {
                continue;
            }
            var targetLevelName = FindExportLevelNamesBasedOnLevelGuids(levels, levelGuid);
            BoxProperty modelLevelCategory = this._pluginContext.UploadModel().FindCustomProperty(p => p is ModelPropertyDefinition);
            string logMessage = string.Empty;
            if (modelLevelCategory.TrySetValue(this._pluginContext, getFieldFile, targetLevelName, ref logMessage))
            {
                mappedCategories.Add(getFieldFile);
            }

            // A non-empty log message means the filter reported a problem for this file; it is
            // logged and the loop continues.
            if (!string.IsNullOrEmpty(logMessage))
            {
                FileLogger.Warn($"No model level category '{getFieldFile.FileName}' -> {getFieldFile.NativeFileGuid} found, escape level-category storage at: {logMessage}", null);
            }
        }

        // Files are sent in one update, and only when at least one file passed the filter.
        if (mappedCategories.Any())
        {
            FileLogger.Debug($"'LevelCreationServiceCommands.SetAutomaticallyChoosenLevelAndCategories': Set {mappedCategories.Count} level categories to cache pipeline storage", null);
            this._pluginContext.SendFilesUpdate(mappedCategories);
        }
    }

    /// <summary>
    /// Find the distinct export levels based on guid. The mapped categories has sent selected export level guid, its required to find the available export level for TrySetValue usage.
    /// </summary>
    /// <param name="levels">All available export levels</param>
    /// <param name="guid">Guid</param>
    /// <returns>Level names</returns>
    private static string FindExportLevelNamesBasedOnLevelGuids(List<ElementProperty> levels, string guid)
    {
        // Selects levels by first source guid, then keeps only chosen ones, joined with ", " with
        // elevations rounded to two places (for example 3.14159 becomes 3.14). No chosen levels
        // gives an empty string.
        List<ElementProperty> exportLevels = levels.Where(l => l.Tags.FirstOrDefault() == guid).ToList();
        //There could be levels with same GUID, so setting the filter based it
        return string.Join(", ", exportLevels.Where(exportLevel => exportLevel.GetIsChosenForExport()).Select(i => string.Format(StringTable.kjf(1874097420), i.Name, Math.Round(i.GetElevation(), 2))));
    }
    #endregion
}
